/*
 * Lists the available permissions and looks one up by name.
 */
using System.Collections.Generic;

namespace CarControl.Users
{
    public interface IPermissionsRepository
    {
        IReadOnlyList<AccessPermission> AvailablePermissions { get; }

        /// <summary>
        /// The Try prefix marks a lookup by name.
        /// </summary>
        AccessPermission TryGetPermissionByName(string name);
    }
}
