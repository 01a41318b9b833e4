/*
 * Builds an immutable audio encoder configuration from an element in the ONVIF schema namespace.
 * Parse returns null for a null element. It reads token, name and use count through the shared
 * ConfigurationEntity.ParseBase, then requires five more children and converts them with XElement
 * explicit casts. The multicast child goes to MulticastConfiguration.Parse. The constructor passes
 * the common fields to the base class and keeps the rest itself.
 */
using System;
using System.Xml.Linq;

namespace Dalledor.Onvif
{
    public class AudioEncoderConfiguration : ConfigurationEntity
    {
        internal static AudioEncoderConfiguration Parse(XElement configuration)
        {
            if (configuration == null)
            {
                return null;
            }

            // ParseBase fills these from the token attribute and the Name and UseCount children
            // that every configuration entity shares.
            ParseBase(configuration, out var token, out var name, out var useCount);

            var encodingElement = configuration.RequireElement(Schema.Encoding);
            var bitrateElement = configuration.RequireElement(Schema.Bitrate);
            var sampleRateElement = configuration.RequireElement(Schema.SampleRate);
            var multicastElement = configuration.RequireElement(Schema.Multicast);
            var sessionTimeoutElement = configuration.RequireElement(Schema.SessionTimeout);

            // The int casts throw FormatException on text that is not a whole number. The TimeSpan
            // cast reads the XML duration format, so PT30S becomes 30 seconds.
            return new AudioEncoderConfiguration(
                token: token,
                name: name,
                useCount: useCount,
                encoding: (string)encodingElement,
                bitrate: (int)bitrateElement,
                sampleRate: (int)sampleRateElement,
                multicast: MulticastConfiguration.Parse(multicastElement),
                sessionTimeout: (TimeSpan)sessionTimeoutElement);
        }
        public AudioEncoderConfiguration(string token, string name, int useCount, string encoding, int bitrate, int sampleRate, MulticastConfiguration multicast, TimeSpan sessionTimeout)
            : base(token, name, useCount)
        {
            Encoding = encoding;
            Bitrate = bitrate;
            SampleRate = sampleRate;
            Multicast = multicast;
            SessionTimeout = sessionTimeout;
        }

        public string Encoding { get; }
        public int Bitrate { get; }
        public int SampleRate { get; }
        public MulticastConfiguration Multicast { get; }
        public TimeSpan SessionTimeout { get; }

        private static class Schema
        {
            public static XName Encoding = XName.Get("Encoding", namespaceName: "http://www.onvif.org/ver10/schema");
            public static XName Bitrate = XName.Get("Bitrate", namespaceName: "http://www.onvif.org/ver10/schema");
            public static XName SampleRate = XName.Get("SampleRate", namespaceName: "http://www.onvif.org/ver10/schema");
            public static XName Multicast = XName.Get("Multicast", namespaceName: "http://www.onvif.org/ver10/schema");
            public static XName SessionTimeout = XName.Get("SessionTimeout", namespaceName: "http://www.onvif.org/ver10/schema");
        }
    }
}
