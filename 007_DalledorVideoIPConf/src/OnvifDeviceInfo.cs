using System.Collections.Generic;

namespace Dalledor.Video.IPConf
{
    /// <summary>
    /// Device information provided by ONVIF.
    /// </summary>
    public sealed class OnvifDeviceInfo : ICameraModelProvider,
        IConnectionStringsProvider,
        IDeviceInformationProvider
    {
        /// <summary>
        /// Any of the three values may be null. The connection strings and device information lists
        /// are null when nothing was found.
        /// </summary>
        public OnvifDeviceInfo(CameraModel cameraModel,
            IReadOnlyList<CameraConnectionString> connectionStrings, 
            IReadOnlyList<DeviceInformationValue> deviceInformation)
        {
            CameraModel = cameraModel;
            ConnectionStrings = connectionStrings;
            DeviceInformation = deviceInformation;
        }

        /// <summary>
        /// Gets the detected camera model.
        /// </summary>
        public CameraModel CameraModel { get; }

        /// <summary>
        /// Gets the detected connection strings.
        /// </summary>
        public IReadOnlyList<CameraConnectionString> ConnectionStrings { get; }

        /// <summary>
        /// Gets the device information.
        /// </summary>
        public IReadOnlyList<DeviceInformationValue> DeviceInformation { get; }
    }
}
