/*
 * Raises events when permissions change.
 */
using System;

namespace CarControl.Users
{
    public interface IPermissionsTracker
    {
        event EventHandler<PermissionsChangedEventArgs> PermissionsChanged;
    }
}
