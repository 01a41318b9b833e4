/*
 * UI form of permission checks; each overload takes an owner window for any dialog it shows.
 */
using System.Windows.Forms;
using CarControl.DataStorage;

namespace CarControl.Services
{
    public interface IAccessControlUIService
    {
        bool HasAccessPermisionFor(IUser user, VehicleDatabaseAccessPermissions accessPermission, IVehicleDatabase vehicleDatabase, IWin32Window owner);
        bool HasAccessPermisionFor(IUser user, VehicleDatabaseAccessPermissions accessPermission, long vehicleDatabaseId, IWin32Window owner);
    }
}
