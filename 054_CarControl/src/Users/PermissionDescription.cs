/*
 * Immutable value pairing a group name and a description with the permissions they require.
 */
using System.Collections.Generic;

namespace CarControl.Users
{
    public struct PermissionDescription
    {
        /// <summary>
        /// The params array is stored as given, so a call that lists no permissions yields an empty
        /// list.
        /// </summary>
        public PermissionDescription(string groupName, string description, params AccessPermission[] requiredPermissions)
        {
            GroupName = groupName;
            Description = description;
            RequiredPermissions = requiredPermissions;
        }

        public string GroupName { get; }
        public string Description { get; }
        public IReadOnlyList<AccessPermission> RequiredPermissions { get; }
    }
}
