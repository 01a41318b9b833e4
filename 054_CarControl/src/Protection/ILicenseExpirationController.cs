/*
 * Disposable controller whose license expiration notifications can be switched on or off.
 */
using System;

namespace CarControl.Protection
{
    public interface ILicenseExpirationController : IDisposable
    {
        bool NotificationEnabled { get; }
        void SetNotificationsEnabled(bool enabled);
    }
}
