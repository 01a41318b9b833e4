/*
 * Optional user conditions for selecting vehicle database permissions. Each property stays null
 * unless it is given, so building the filter with no arguments leaves every property null.
 */
namespace CarControl.DataStorage
{
    public class VehicleDatabasePermissionFilter
    {
        public long? UserId { get; }
        public bool? IsUserActive { get; }
        public bool? IsUserDeleted { get; }
        public bool? IsUserGroupDeleted { get; }

        public VehicleDatabasePermissionFilter(long? userId = null, bool? isUserActive = null, bool? isUserDeleted = null, bool? isUserGroupDeleted = null)
        {
            UserId = userId;
            IsUserActive = isUserActive;
            IsUserDeleted = isUserDeleted;
            IsUserGroupDeleted = isUserGroupDeleted;
        }
    }
}
