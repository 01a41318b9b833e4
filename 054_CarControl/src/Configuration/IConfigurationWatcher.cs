/*
 * Starts monitoring configuration changes and returns a disposable handle for that monitoring.
 */
using System;

namespace CarControl.Configuration
{
    public interface IConfigurationWatcher
    {
        IDisposable MonitorChanges();
    }
}
