/*
 * A video source and image provider backed by a capture device. It exposes its parameter lists,
 * the device selection setting and an auto-select switch.
 */
using Dalledor.Setup.Settings;
using System.Collections.Generic;

namespace Dalledor.Video
{
    public interface IDeviceVideoSource : IVideoSource, IImageProvider
    {
        bool EnableDeviceAutoSelect { get; set; }

        IEnumerable<INamedParameter> Settings { get; }

        IEnumerable<INamedParameter> DeviceSettings { get; }

        IRestrictedSetting<ICaptureDevice> CaptureDevice { get; } 
    }
}
