using System;
using System.Collections.Generic;

namespace CarControl.DataStorage
{
	/// <summary>
/// Транспортное средство.
/// </summary>
public interface IVehicleDataRecord : IIdentifiable<long>, IStoredImageOwner
{
/// <summary>
/// Полный номер.
/// </summary>
System.String Plate{ get; }

/// <summary>
/// Дата и время регистрации в базе данных.
/// </summary>
DateTime CreatedOn{ get; }

/// <summary>
/// Создатель записи (если запись добавила система, то 0).
/// </summary>
long CreatedById { get; }

/// <summary>
/// Создатель записи (если запись добавила система, то 0).
/// </summary>
IUser CreatedBy { get; }

/// <summary>
/// Тип транспортного средства.
/// </summary>
long? VehicleTypeId{ get; }

/// <summary>
/// Тип транспортного средства.
/// </summary>
IVehicleType VehicleType{ get; }

/// <summary>
/// База данных транспортных средств.
/// </summary>
long DatabaseId{ get; }

/// <summary>
/// База данных транспортных средств.
/// </summary>
IVehicleDatabase Database { get; }

/// <summary>
/// Пользовательские данные.
/// </summary>
IReadOnlyList<IVehicleDataValue> DataValues{ get; }
/// <summary>
/// Passes issued for this vehicle.
/// </summary>
IReadOnlyList<IPass> Passes { get; }

}
}
