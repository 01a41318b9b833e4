using System.Diagnostics.CodeAnalysis;

namespace Dalledor.Onvif
{
    /// <summary>
    /// Represents the capabilities of the Network interface.
    /// </summary>
    public class NetworkCapabilities
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="NetworkCapabilities"/> class.
        /// </summary>
        /// <param name="ipFilter">Indicates support for IP address filtering.</param>
        /// <param name="zeroConfiguration">Indicates support for zeroconf.</param>
        /// <param name="ipVersion6">Indicates support for IPv6.</param>
        /// <param name="dynDNS">Indicates support for dynamic DNS configuration.</param>
        /// <param name="dot11Configuration">Indicates support for IEEE 802.11 configuration.</param>
        public NetworkCapabilities(bool ipFilter, bool zeroConfiguration, bool ipVersion6, bool dynDNS,
            bool dot11Configuration)
        {
            // All five flags are stored as given; this type does no parsing, so an unsupported
            // feature reads as false only if the caller passed false.
            IPFilter = ipFilter;
            ZeroConfiguration = zeroConfiguration;
            IPVersion6 = ipVersion6;
            DynDNS = dynDNS;
            Dot11Configuration = dot11Configuration;
        }

        /// <summary>
        /// Indicates support for IP address filtering.
        /// </summary>
        public bool IPFilter { get; }

        /// <summary>
        /// Indicates support for zeroconf.
        /// </summary>
        public bool ZeroConfiguration { get; }

        /// <summary>
        /// Indicates support for IPv6.
        /// </summary>
        public bool IPVersion6 { get; }

        /// <summary>
        /// Indicates support for dynamic DNS configuration.
        /// </summary>
        public bool DynDNS { get; }

        /// <summary>
        /// Indicates support for IEEE 802.11 configuration.
        /// </summary>
        public bool Dot11Configuration { get; }
    }
}
