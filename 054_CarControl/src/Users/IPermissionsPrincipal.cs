/*
 * Checks permissions by name and raises PermissionsChanged.
 */
using System;

namespace CarControl.Users
{
    public interface IPermissionsPrincipal
    {
        event EventHandler PermissionsChanged;

        bool HasPermissionFor(string name);
    }
}
