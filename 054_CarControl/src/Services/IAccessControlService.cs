/*
 * Permission checks on vehicle databases. A database can be given as an object or as an id, and a
 * user as an IUser or as a user id. GetUserPermissionsFor returns the full permissions value.
 */
using CarControl.DataStorage;

namespace CarControl.Services
{
    public interface IAccessControlService
    {
    	/// <summary>
    	/// Checks one permission value against a user's rights on one database.
    	/// </summary>
    	bool HasAccessPermisionFor(IUser user, VehicleDatabaseAccessPermissions accessPermission, IVehicleDatabase vehicleDatabase);
    	bool HasAccessPermisionFor(IUser user, VehicleDatabaseAccessPermissions accessPermission, long vehicleDatabaseId);

    	/// <summary>
    	/// Checks access in general, with no single permission given.
    	/// </summary>
    	bool HasAccessFor(long userId, long vehicleDatabaseId);
    	bool HasAccessFor(IUser user, long vehicleDatabaseId);

        VehicleDatabaseAccessPermissions GetUserPermissionsFor(IUser user, long vehicleDatabaseId);
    }
}
