/*
 * Event data holding a permission list from before a change and one from after it.
 */
using System;
using System.Collections.Generic;

namespace CarControl.Users
{
    public sealed class PermissionsChangedEventArgs : EventArgs
    {
        public IReadOnlyList<AccessPermission> OldPermissions { get; }
        public IReadOnlyList<AccessPermission> NewPermissions { get; }

        /// <summary>
        /// Both lists are stored by reference as passed, without copying and without null checks.
        /// </summary>
        public PermissionsChangedEventArgs(IReadOnlyList<AccessPermission> oldPermissions, IReadOnlyList<AccessPermission> newPermissions)
        {
            OldPermissions = oldPermissions;
            NewPermissions = newPermissions;
        }
    }
}
