using System.Diagnostics.CodeAnalysis;
using System.Net;
using System.Xml.Linq;

namespace Dalledor.Onvif
{
    /// <summary>
    /// Desribes the multicast configuration.
    /// </summary>
    public class MulticastConfiguration
    {
        /// <summary>
        /// Returns null only for a null element, which lets the metadata parser forward a present
        /// Multicast element and always get an object back.
        /// </summary>
        [return: NotNullIfNotNull("multicast")]
        internal static MulticastConfiguration Parse(XElement multicast)
        {
            if (multicast == null)
            {
                return null;
            }

            // All four children are required; any missing one fails parsing.
            var addressElement = multicast.RequireElement(Schema.Address);
            var portElement = multicast.RequireElement(Schema.Port);
            var ttlElement = multicast.RequireElement(Schema.TTL);
            var autoStartElement = multicast.RequireElement(Schema.AutoStart);

            // Port and TTL are stored without range checks, so an odd port or a TTL outside 1 to
            // 255 from a device passes through unchanged.
            return new MulticastConfiguration(
                address: Parsers.ParseIPAddress(addressElement),
                port: (int)portElement,
                ttl: (int)ttlElement,
                autoStart: (bool)autoStartElement);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="MulticastConfiguration"/> class.
        /// </summary>
        /// <param name="address">The multicast IPv4 or IPv6 address.</param>
        /// <param name="port">The RTP mutlicast destination port.</param>
        /// <param name="ttl">The multicast time to live for sent packets.</param>
        /// <param name="autoStart">
        /// Indicates that this metadata stream starts streaming automatically
        /// after the -start() method has been called.
        /// </param>
        public MulticastConfiguration(IPAddress address, int port, int ttl, bool autoStart)
        {
            // With RTCP in use, an even port such as 5000 pairs with RTCP on 5001; the constructor
            // does not enforce this.
            Address = address;
            Port = port;
            TTL = ttl;
            AutoStart = autoStart;
        }

        /// <summary>
        /// The multicast IPv4 or IPv6 address.
        /// </summary>
        public IPAddress Address { get; }

        /// <summary>
        /// The RTP multicast destination port.
        /// A device may support RTCP. In this case the port value shall be even to allow the 
        /// corresponding RTCP stream to be mapped to the next higher (odd) destination port number as defined in the RTSP specification.
        /// </summary>
        public int Port { get; }

        /// <summary>
        /// The multicast time to live for sent packets.
        /// This value represents the number of routers that the stream can cross.
        /// Allowed range is from 1 (not passing any routers) up to 255 (crossing 254 routers).
        /// </summary>
        public int TTL { get; }

        /// <summary>
        /// Indicates that this metadata stream starts streaming automatically
        /// after the -start() method has been called.
        /// </summary>
        public bool AutoStart { get; }

        private static class Schema
        {
            public static readonly XName Address = XName.Get("Address", "http://www.onvif.org/ver10/schema");
            public static readonly XName Port = XName.Get("Port", "http://www.onvif.org/ver10/schema");
            public static readonly XName TTL = XName.Get("TTL", "http://www.onvif.org/ver10/schema");
            public static readonly XName AutoStart = XName.Get("AutoStart", "http://www.onvif.org/ver10/schema");
        }
    }
}
