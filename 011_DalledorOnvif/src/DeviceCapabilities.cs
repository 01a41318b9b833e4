/*
 * Bundles the device service address with its network, system, I/O and security capability
 * objects. All are stored unchecked in the constructor and exposed read-only.
 */
using System;

namespace Dalledor.Onvif
{
    public class DeviceCapabilities
    {
        public DeviceCapabilities(Uri address, NetworkCapabilities network, SystemCapabilities system, IOCapabilities io, SecurityCapabilities security)
        {
            Address = address;
            Network = network;
            System = system;
            IO = io;
            Security = security;
        }

        public Uri Address { get; }
        public NetworkCapabilities Network { get; }
        public SystemCapabilities System { get; }
        public IOCapabilities IO { get; }
        public SecurityCapabilities Security { get; }
    }
}
