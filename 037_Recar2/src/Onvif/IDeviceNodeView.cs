/*
 * Contract for objects that hold a settable DeviceNode reference.
 */
namespace Recar2.Onvif
{
    interface IDeviceNodeView
    {
        /// <summary>
        /// Устройство.
        /// </summary>
        DeviceNode DeviceNode { get; set; }
    }
}
