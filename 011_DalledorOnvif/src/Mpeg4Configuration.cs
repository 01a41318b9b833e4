using System.Diagnostics.CodeAnalysis;
using System.Xml.Linq;

namespace Dalledor.Onvif
{
    /// <summary>
    /// Represents the set of parameters that can be adjusted for MPEG-4 encoder configuration.
    /// </summary>
    public class Mpeg4Configuration
    {
        /// <summary>
        /// Null input returns null so an absent MPEG-4 section stays absent on the encoder
        /// configuration.
        /// </summary>
        [return: NotNullIfNotNull("configuration")]
        internal static Mpeg4Configuration Parse(XElement configuration)
        {
            if (configuration == null)
            {
                return null;
            }

            // Both elements are required; a missing one fails parsing before the profile is
            // checked.
            var govLengthElement = configuration.RequireElement(Schema.GovLength);
            var profileElement = configuration.RequireElement(Schema.Mpeg4Profile);

            // Enum.TryParse is case-sensitive and also accepts numeric text, so "SP" must match a
            // member name exactly while "0" maps to whichever member has that value.
            if (!System.Enum.TryParse((string)profileElement, out Mpeg4Profile profile))
            {
                // An unrecognized profile fails the whole parse instead of being mapped to a
                // default.
                throw new MessageFormatException("Unknown MPEG4 profile: " + (string)profileElement);
            }

            // The explicit int cast throws a FormatException if GovLength text is not a valid
            // integer.
            return new Mpeg4Configuration((int)govLengthElement, profile);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Mpeg4Configuration"/> class.
        /// </summary>
        /// <param name="govLength">Group of Video object structure (see ISO 14496-2 for definition).</param>
        /// <param name="profile">Mpeg-4 profile.</param>
        public Mpeg4Configuration(int govLength, Mpeg4Profile profile)
        {
            GovLength = govLength;
            Profile = profile;
        }

        /// <summary>
        /// Group of Video object structure (see ISO 14496-2 for definition).
        /// </summary>
        public int GovLength { get; }

        /// <summary>
        /// Mpeg-4 profile.
        /// </summary>
        public Mpeg4Profile Profile { get; }

        private static class Schema
        {
            public static readonly XName GovLength = XName.Get("GovLength", "http://www.onvif.org/ver10/schema");
            public static readonly XName Mpeg4Profile = XName.Get("Mpeg4Profile", "http://www.onvif.org/ver10/schema");
        }
    }
}
