/*
 * Describes a database instance: order, names, int colour, permissions, status, creator id,
 * creation time, deletion flag and optional time.
 */
using System;

namespace CarControl.DataStorage
{
	public interface IVehicleDatabaseInstance : IIdentifiable<long>
{
System.Int32 Order{ get; }
System.String Name{ get; }
System.String DisplayName{ get; }
System.Int32 Color{ get; }
DateTime CreatedOn{ get; }
DateTime? DeletedOn{ get; }
Permissions Permissions{ get; }
VehicleDatabaseStatus Status{ get; }
bool IsDeleted { get; }
long CreatedById { get; }
}
}
