/*
 * Assigns access permissions on one vehicle database to one Guid security identifier.
 */
using CarControl.Users;
using System;

namespace CarControl.DataStorage
{
	/// <sdoc />
public interface IVehicleDatabasePermission
{
long Id { get; }
IVehicleDatabase VehicleDatabase { get; }
long VehicleDatabaseId { get; }
Guid SID { get; }
VehicleDatabaseAccessPermissions VehicleDatabaseAccessPermissions { get; }
}
}
