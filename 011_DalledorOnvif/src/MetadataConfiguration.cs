using System.Diagnostics.CodeAnalysis;
using System.Xml.Linq;

namespace Dalledor.Onvif
{
    /// <summary>
    /// Represents the metadata configuration.
    /// </summary>
    public class MetadataConfiguration : ConfigurationEntity
    {
        /// <summary>
        /// Returns null only when the element is null, so callers passing an optional element get
        /// null back and callers passing a present one can rely on a non-null result.
        /// </summary>
        [return: NotNullIfNotNull("configuration")]
        internal static MetadataConfiguration Parse(XElement configuration)
        {
            if (configuration == null)
            {
                return null;
            }
            
            // Token, name and use count come from the shared base parsing so every configuration
            // entity reads them the same way.
            ParseBase(configuration, out var token, out var name, out var useCount);

            // PTZStatus is optional; a missing element yields null here, and PTZFilter.Parse is
            // expected to pass that null through to the property.
            var ptzStatus = configuration.Element(Schema.PTZStatus);
            // Multicast is mandatory, so a reply without it fails here instead of producing a
            // configuration with no multicast settings.
            var multicast = configuration.RequireElement(Schema.Multicast);
            
            return new MetadataConfiguration(token, name, useCount,
                PTZFilter.Parse(ptzStatus), 
                MulticastConfiguration.Parse(multicast));
        }

        public MetadataConfiguration(string token, string name, int useCount, 
            PTZFilter ptzStatus, MulticastConfiguration multicast) 
            : base(token, name, useCount)
        {
            PTZStatus = ptzStatus;
            Multicast = multicast;
        }

        /// <summary>
        /// Optional element to configure which PTZ related data is to be 
        /// included in the metadata stream.
        /// </summary>
        public PTZFilter PTZStatus { get; }

        /// <summary>
        /// Defines if the multicast settings that might be configured by the metadata stream.
        /// <para>
        /// NOTE: multicast streaming will be stopped if a client does not send a keep-alive message 
        /// using the RTSP Session Keep-Alive mechanism at least once every timeout period SessionTimeout.
        /// </para>
        /// </summary>
        public MulticastConfiguration Multicast { get; }

        /// <summary>
        /// Events, Analytics, SessionTimeout and AnalyticsEngineConfiguration are declared but not
        /// read by Parse.
        /// </summary>
        private static class Schema
        {
            public static readonly XName PTZStatus = XName.Get("PTZStatus", "http://www.onvif.org/ver10/schema");
            public static readonly XName Events = XName.Get("Events", "http://www.onvif.org/ver10/schema");
            public static readonly XName Analytics = XName.Get("Analytics", "http://www.onvif.org/ver10/schema");
            public static readonly XName Multicast = XName.Get("Multicast", "http://www.onvif.org/ver10/schema");
            public static readonly XName SessionTimeout = XName.Get("SessionTimeout", "http://www.onvif.org/ver10/schema");
            public static readonly XName AnalyticsEngineConfiguration = XName.Get("AnalyticsEngineConfiguration", "http://www.onvif.org/ver10/schema");
        }
    }
}
