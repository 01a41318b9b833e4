/*
 * Describes a vehicle database: order, names, colour as an int, owning instance, permissions,
 * status, fields, pass template and optional default vehicle type.
 */
using System;
using System.Collections.Generic;

namespace CarControl.DataStorage
{
	public interface IVehicleDatabase : IIdentifiable<long>
{
System.Int32 Order{ get; }
System.String Name{ get; }
System.String DisplayName{ get; }
System.Int32 Color{ get; }
long InstanceId{ get; }
IVehicleDatabaseInstance Instance { get; }
DateTime CreatedOn{ get; }
DateTime? ModifiedOn{ get; }
Permissions Permissions{ get; }
VehicleDatabaseStatus Status{ get; }
IReadOnlyList<IVehicleDataField> DataFields{ get; }
/// <summary>
/// Unlike DefaultVehicleTypeId, this id is a non-nullable long.
/// </summary>
long PassTemplateId{ get; }
IPassTemplate PassTemplate { get; }

/// <summary>
/// Идентификатор типа автомобиля по умолчанию
/// </summary>
long? DefaultVehicleTypeId { get; }
/// <summary>
/// Тип автомобиля по умолчанию
/// </summary>
IVehicleType DefaultVehicleType { get; }
}
}
