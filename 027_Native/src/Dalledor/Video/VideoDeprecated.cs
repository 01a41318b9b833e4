/*
 * Obsolete interfaces for device-based video capture. A provider lists capture devices, raises
 * events as devices appear or disappear, and builds setup controls for a source using a setting
 * filter. A device video source picks its device through a restricted setting and exposes two
 * parameter lists. Each device carries an enumerable set of named information items. CS0618 is
 * suppressed so these obsolete types can refer to each other without warnings, and it is restored
 * at the end of the file.
 */
#pragma warning disable CS0618 // Obsolete
using System;
using System.Collections.Generic;
using Dalledor.Setup;
using Dalledor.Setup.Settings;

namespace Dalledor.Video;

[Obsolete("VideoSource and related types are deprecated. Use IImageSource instead.")]
public interface ICaptureDevice : ISettingNameProvider {

    string DisplayName { get; }

    System.Drawing.Image Icon { get; }

    bool UsedBySource { get; }

    bool Capturing { get; }

    /// <summary>
    /// Returns a Type rather than an instance, naming which source type handles the device.
    /// </summary>
    Type HandlingVideoSource { get; }

    ICaptureDeviceInformation Information { get; }

}

[Obsolete("VideoSource and related types are deprecated. Use IImageSource instead.")]
public interface ICaptureDeviceInformation : IEnumerable<ICaptureDeviceInformationItem> {

    /// <summary>
    /// Looks an item up by name, while Count and enumeration cover the whole set.
    /// </summary>
    ICaptureDeviceInformationItem this[string name] { get; }

    int Count { get; }

}

[Obsolete("VideoSource and related types are deprecated. Use IImageSource instead.")]
public interface ICaptureDeviceInformationItem {

    string Name { get; }

    string DisplayName { get; }

    string Value { get; }

}

[Obsolete("VideoSource and related types are deprecated. Use IImageSource instead.")]
public interface IDeviceVideoSource : IVideoSource, IImageProvider {

    bool EnableDeviceAutoSelect { get; set; }

    IEnumerable<INamedParameter> Settings { get; }

    IEnumerable<INamedParameter> DeviceSettings { get; }

    IRestrictedSetting<ICaptureDevice> CaptureDevice { get; }

}

[Obsolete("VideoSource and related types are deprecated. Use IImageSource instead.")]
public interface IDeviceVideoSourceProvider : IVideoSourceProvider {

    event EventHandler<DeviceEventArgs> DeviceAvailable;

    event EventHandler<DeviceEventArgs> DeviceUnavailable;

    object SyncRoot { get; }

    IEnumerable<ICaptureDevice> Devices { get; }

    ISettingFilter DefaultSettingFilter { get; set; }

    /// <summary>
    /// The filter is passed per call, separate from the settable DefaultSettingFilter.
    /// </summary>
    ISetupControl CreateSetupControl(IVideoSource source, ISettingFilter settingFilter);

}
#pragma warning restore CS0618 // Obsolete
