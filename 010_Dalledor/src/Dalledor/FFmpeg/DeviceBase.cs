using FFmpeg;

namespace Dalledor.FFmpeg
{
    /// <summary>
    /// Represents a base class for all media devices.
    /// </summary>
    public abstract unsafe class DeviceBase
    {
        internal DeviceBase(AVDeviceInfo* info)
        {
            // Both strings are copied into managed memory here. The wrapper keeps no pointer into
            // the native device info.
            Name = Utility.AsManagedString(info->device_name);
            Description = Utility.AsManagedString(info->device_description);
        }

        /// <summary>
        /// Gets a name of the device.
        /// </summary>
        public string Name { get; }

        /// <summary>
        /// Gets a description of the device.
        /// </summary>
        public string Description { get; }

        /// <summary>
        /// Gets the name of the device.
        /// </summary>
        /// <returns>A name of the device.</returns>
        public override string ToString()
            => Name;
    }
}
