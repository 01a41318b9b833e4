using System;
using System.Diagnostics.CodeAnalysis;
using System.Xml.Linq;

namespace Dalledor.Onvif
{
    /// <summary>
    /// H.264-specific encoder settings.
    /// </summary>
    public class H264Configuration
    {
        [return: NotNullIfNotNull("configuration")]
        internal static H264Configuration Parse(XElement configuration)
        {
            if (configuration == null)
            {
                return null;
            }

            var govLengthElement = configuration.RequireElement(Schema.GovLength);
            var h264ProfileElement = configuration.RequireElement(Schema.H264Profile);

            // Enum.TryParse is case-sensitive by default and also accepts numeric strings, so "2"
            // parses even though it is not a profile name.
            if (!Enum.TryParse<H264Profile>((string)h264ProfileElement, out var profile))
            {
                // An unknown profile name is treated as a malformed message instead of falling
                // back to a default.
                throw new MessageFormatException("Unknown H264 profile: " + (string)h264ProfileElement);
            }

            // The int cast throws FormatException for non-numeric GovLength text; the value itself
            // is not range-checked, so zero or negative values are accepted.
            return new H264Configuration(
                govLength: (int)govLengthElement,
                profile: profile);
        }

        public H264Configuration(int govLength, H264Profile profile)
        {
            GovLength = govLength;
            Profile = profile;
        }

        /// <summary>
        /// Group of Video frames length. Determines typically the interval in which the I-Frames will be coded.
        /// An entry of 1 indicates I-Frames are continuously generated. An entry of 2 indicates that every 2nd image is an I-Frame, and 3 only every 3rd frame, etc.
        /// </summary>
        public int GovLength { get; }

        /// <summary>
        /// The H.264 profile.
        /// </summary>
        public H264Profile Profile { get; }

        private static class Schema
        {
            public static readonly XName GovLength = XName.Get("GovLength", namespaceName: "http://www.onvif.org/ver10/schema");
            public static readonly XName H264Profile = XName.Get("H264Profile", namespaceName: "http://www.onvif.org/ver10/schema");
        }
    }
}
