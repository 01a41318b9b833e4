/*
 * Immutable holder for a device's capabilities: the network, security and system sets are always
 * given to the constructor, and the misc set may be null.
 */
namespace Dalledor.Onvif.Device.Future
{
    public class DeviceServiceCapabilities
    {
        public NetworkCapabilities Network { get; }
        public SecurityCapabilities Security { get; }
        public SystemCapabilities System { get; }
        public MiscCapabillities? Misc { get; }

        public DeviceServiceCapabilities(NetworkCapabilities network, SecurityCapabilities security, SystemCapabilities system, MiscCapabillities? misc)
        {
            Network = network;
            Security = security;
            System = system;
            Misc = misc;
        }
    }
}
