/*
 * A video source provider that tracks capture devices and raises events as devices become
 * available or unavailable. Alongside the device list it exposes a sync root object, a default
 * setting filter, and a factory for setup controls bound to a source and a filter.
 */
using Dalledor.Diagnostics;
using Dalledor.Framework;
using Dalledor.Setup.Settings;
using System;
using System.Collections.Generic;

namespace Dalledor.Video
{
    public interface IDeviceVideoSourceProvider : IVideoSourceProvider
    {
        event EventHandler<DeviceEventArgs> DeviceAvailable;
        event EventHandler<DeviceEventArgs> DeviceUnavailable;

        object SyncRoot { get; }
        IEnumerable<ICaptureDevice> Devices { get; }

        ISettingFilter DefaultSettingFilter { get; set; }

        Setup.ISetupControl CreateSetupControl(IVideoSource source, ISettingFilter settingFilter);
    }
}
