using System;

namespace CarControl.DataStorage
{
	/// <summary>
	/// Links a vehicle record to a directory record through a database-to-directory reference.
	/// DataDirectoryRecordId is nullable, so the directory record may be unset.
	/// </summary>
	public interface IVehicleDataRecordReference : IIdentifiable<long>
{
/// <summary>
/// Идентифкатор записи
/// </summary>
long VehicleDataRecordId{ get; }

/// <summary>
/// Запись
/// </summary>
IVehicleDataRecord VehicleDataRecord { get; }

/// <summary>
/// Идентификатор записи справочника
/// </summary>
Nullable<long> DataDirectoryRecordId{ get; }

/// <summary>
/// Запись справочника
/// </summary>
IDataDirectoryRecord DataDirectoryRecord { get; }

/// <summary>
/// Идентификатор ссылки на локальный справочник
/// </summary>
long ReferenceId{ get; }

/// <summary>
/// Ссылка на справочник
/// </summary>
IVehicleDatabaseToDataDirectoryReference Reference { get; }

}
}
