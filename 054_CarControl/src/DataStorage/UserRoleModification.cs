/*
 * Carries a role name, an optional new name, and lists of permissions to add or remove; all start
 * null.
 */
using System.Collections.Generic;
using Dalledor;

namespace CarControl.DataStorage
{
    public sealed class UserRoleModification
    {
        [CanBeNull]
        public string RoleName { get; set; } = null;

        [CanBeNull]
        public string NewName { get; set; } = null;

        [CanBeNull]
        public IReadOnlyList<PermissionData> NewPermissions { get; set; } = null;

        [CanBeNull]
        public IReadOnlyList<PermissionData> RemovedPermissions { get; set; } = null;
    }
}
