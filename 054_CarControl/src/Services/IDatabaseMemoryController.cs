/*
 * Disposable controller whose database memory notifications can be switched on or off.
 */
using System;

namespace CarControl.Services
{
    public interface IDatabaseMemoryController : IDisposable
    {
        bool NotificationEnabled { get; }

        void SetNotificationsEnabled(bool enabled);
    }

}
