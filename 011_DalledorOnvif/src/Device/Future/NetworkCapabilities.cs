/*
 * Immutable set of network capability values. It holds seven on/off flags and two integer counts,
 * all set once by the constructor and exposed through getter-only properties.
 */
namespace Dalledor.Onvif.Device.Future
{
    public class NetworkCapabilities
    {
        public bool IPFilter { get; }
        public bool ZeroConfiguration { get; }
        public bool IPVersion6 { get; }
        public bool DynDNS { get; }
        public bool Dot11Configuration { get; }
        /// <summary>
        /// This is an integer count, not a flag. Its parser passes 0 as the fallback value, and it
        /// does the same for NTP below.
        /// </summary>
        public int Dot1XConfigurations { get; }
        public bool HostnameFromDHCP { get; }
        public int NTP { get; }
        public bool DHCPv6 { get; }

        public NetworkCapabilities(bool ipFilter, bool zeroConfiguration, bool ipVersion6, bool dynDNS, bool dot11Configuration, int dot1XConfigurations, bool hostnameFromDHCP, int ntp, bool dhcpv6)
        {
            IPFilter = ipFilter;
            ZeroConfiguration = zeroConfiguration;
            IPVersion6 = ipVersion6;
            DynDNS = dynDNS;
            Dot11Configuration = dot11Configuration;
            Dot1XConfigurations = dot1XConfigurations;
            HostnameFromDHCP = hostnameFromDHCP;
            NTP = ntp;
            DHCPv6 = dhcpv6;
        }
    }
}
