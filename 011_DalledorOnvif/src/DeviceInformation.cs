/*
 * Carries the identity strings that a device reports: manufacturer, model, firmware version,
 * serial number and hardware ID. They are immutable values, set once in the constructor without
 * validation.
 */
namespace Dalledor.Onvif
{
    public class DeviceInformation
    {
        public DeviceInformation(
            string manufacturer,
            string model,
            string firmwareVersion,
            string serialNumber,
            string hardwareId)
        {
            Manufacturer = manufacturer;
            Model = model;
            FirmwareVersion = firmwareVersion;
            SerialNumber = serialNumber;
            HardwareId = hardwareId;
        }

        public string Manufacturer { get; }
        public string Model { get; }
        public string FirmwareVersion { get; }
        public string SerialNumber { get; }
        public string HardwareId { get; }
    }
}
