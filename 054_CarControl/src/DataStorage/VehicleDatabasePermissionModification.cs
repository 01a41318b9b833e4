/*
 * Carries only a new access permission value, set through a public setter.
 */
namespace CarControl.DataStorage
{
    public class VehicleDatabasePermissionModification
    {
        public VehicleDatabaseAccessPermissions NewPermissions { get; set; }
    }
}
