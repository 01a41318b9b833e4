using System;
using System.Collections.Generic;
using Dalledor.Primitives;

namespace CarControl.DataStorage
{
	/// <summary>
	/// One registered vehicle passage. Most links come as an id plus the loaded object.
	/// </summary>
	public interface IVehicleRegistrationLogRecord : IIdentifiable<long>
	{
		VehicleRegistrationLogRecordFlags Flags { get; }

		DateTime TimeStamp { get; }

		string Plate { get; }

		long VehicleTypeId { get; }

		/// <summary>
		/// Тип автомобиля
		/// </summary>
		IVehicleType VehicleType { get; }

		/// <summary>
		/// Статус зарегистрированной записи.
		/// </summary>
		RecognitionStatus Status { get; }

		/// <summary>
		/// Направление движения ТС.
		/// </summary>
		StoredMovementDirection Direction { get; }

		/// <summary>
		/// Направление движения ТС.
		/// </summary>
		string VehicleDirectionName { get; }

		/// <summary>
		/// Направление въезда/выезда.
		/// </summary>
		ChannelDirection Passage { get; }

		IUser CreatedBy { get; }

		/// <summary>
		/// Плашка номерного знака из базы данных приложения.
		/// </summary>
		IVehiclePlateStencil PlateStencil { get; }

		/// <summary>
		/// Видеоканал из базы данных приложения.
		/// </summary>
		IVideoChannelRecord VideoChannel { get; }

		/// <summary>
		/// Название видеоканала.
		/// </summary>
		string VideoChannelName { get; }

		/// <summary>
		/// Сервер из базы данных приложения.
		/// </summary>
		IServer Server { get; }

		/// <summary>
		/// Название рабочего места/сервера.
		/// </summary>
		string ServerName { get; }

		/// <summary>
		/// Параметры регистрации.
		/// </summary>
		IVehicleRegistrationLogValuesCollection Values { get; }

		/// <summary>
		/// Записи из базы данных автомобилей для которых зарегистрирована композиция записи.
		/// </summary>
		IVehicleDatabaseInstancesCollection VehicleDatabases { get; }

		IReadOnlyList<IVehicleReference> VehicleReferences { get; }

		/// <summary>
		/// Colour is held as an int.
		/// </summary>
		int Color { get; }

		/// <summary>
		/// Nullable link to another log entry. RelatedId is null when there is none.
		/// </summary>
		IVehicleRegistrationLogRecord? Related { get; }
		long? RelatedId { get; }


		/// <summary>
		/// Nullable, so a passage may have no duration.
		/// </summary>
		TimeSpan? Duration { get; }
		bool IsDeleted { get; }

		/// <summary>
		/// Driver and territory are optional for a passage.
		/// </summary>
		long? VehicleDriverInstanceId { get; }
		IVehicleDriverInstance? VehicleDriverInstance { get; }
		long? TerritoryId { get; }
		ITerritory? Territory { get; }

    }


	/// <summary>
	/// Links a log entry to a list instance. DataRecordId is nullable, so a reference may name a
	/// list without a matching record.
	/// </summary>
	public interface IVehicleReference
	{
			long LogId { get; }
			IVehicleRegistrationLogRecord LogRecord { get; }
			long? DataRecordId { get; }
			IVehicleDataRecord? DataRecord { get; }
			long DatabaseInstanceId { get; }

			IVehicleDatabaseInstance DatabaseInstance { get; }
	}
}
