/*
 * Reads a focus configuration element into an object holding the allowed autofocus modes, the auto
 * or manual focus mode and three optional numeric settings. Parse is the entry point: it reads the
 * AFMode attribute and the child elements named in Schema, and the private helpers turn mode text
 * into enums. Numeric children that are absent stay null. A null element gives a null result, so
 * callers can pass an optional lookup straight in.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Xml.Linq;

namespace Dalledor.Onvif.Imaging
{
    public class FocusConfiguration20
    {
        /// <summary>
        /// Splits on single spaces only, so the AFMode attribute is read as a space-separated list
        /// of tokens.
        /// </summary>
        private static readonly char[] Separators = { ' ' };

        private static class Schema
        {
            /// <summary>
            /// The attribute name has no namespace, unlike the child elements below, because an
            /// unprefixed XML attribute belongs to no namespace.
            /// </summary>
            public static readonly XName AFMode = XName.Get("AFMode");
            public static readonly XName AutoFocusMode = XName.Get("AutoFocusMode", "http://www.onvif.org/ver10/schema");
            public static readonly XName DefaultSpeed = XName.Get("DefaultSpeed", "http://www.onvif.org/ver10/schema");
            public static readonly XName NearLimit = XName.Get("NearLimit", "http://www.onvif.org/ver10/schema");
            public static readonly XName FarLimit = XName.Get("FarLimit", "http://www.onvif.org/ver10/schema");
        }

        public FocusConfiguration20(AFModes[] afMode, AutoFocusMode autoFocusMode, float? defaultSpeed, float? nearLimit, float? farLimit)
        {
            this.AFMode = afMode;
            this.AutoFocusMode = autoFocusMode;
            this.DefaultSpeed = defaultSpeed;
            this.NearLimit = nearLimit;
            this.FarLimit = farLimit;
        }

        [CanBeNull] public AFModes[] AFMode { get; set; }
        public AutoFocusMode AutoFocusMode { get; set; }
        public float? DefaultSpeed { get; set; }
        public float? NearLimit { get; set; }
        public float? FarLimit { get; set; }

        /// <summary>
        /// Enum.TryParse with this overload matches member names case-sensitively, and a token that
        /// fails becomes a FormatException rather than a default value.
        /// </summary>
        private static AFModes ParseSingleAFModes(string value)
        {
            if (!Enum.TryParse<AFModes>(value, out var result))
            {
                throw new FormatException("Unknown AFModes value: " + value + ".");
            }

            return result;
        }

        /// <summary>
        /// A missing attribute yields an empty array rather than null, so AFMode is non-null after
        /// Parse even though the property allows null. For example, a value with two
        /// space-separated tokens becomes a two-item array, with each token converted in order by
        /// ParseSingleAFModes.
        /// </summary>
        private static AFModes[] ParseAFModes(string value)
        {
            if (value == null)
            {
                return Array.Empty<AFModes>();
            }

            var split = value.Split(Separators);
            if (split.Length == 0)
            {
                return Array.Empty<AFModes>();
            }

            return Array.ConvertAll(split, ParseSingleAFModes);
        }

        /// <summary>
        /// Only the exact upper-case strings AUTO and MANUAL are accepted; any other text,
        /// including lower case, throws FormatException.
        /// </summary>
        private static AutoFocusMode ParseAutoFocusMode(string value)
        {
            return value switch
            {
                "AUTO" => AutoFocusMode.Auto,
                "MANUAL" => AutoFocusMode.Manual,
                _ => throw new FormatException("Unknown auto focus mode: " + value)
            };
        }

        [return: NotNullIfNotNull("element")]
        internal static FocusConfiguration20 Parse(XElement element)
        {
            if (element == null)
            {
                return default!;
            }

            // The numeric children are read with nullable float casts, which give null when
            // Element finds no child and otherwise parse the text with XML, culture-invariant
            // number rules.
            return new FocusConfiguration20(
                ParseAFModes((string)element.Attribute(Schema.AFMode)),
                ParseAutoFocusMode((string)element.RequireElement(Schema.AutoFocusMode)),
                (float?)element.Element(Schema.DefaultSpeed)!,
                (float?)element.Element(Schema.NearLimit)!,
                (float?)element.Element(Schema.FarLimit)!);
        }
    }
}
