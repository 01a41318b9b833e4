/*
 * Parses a tone compensation element into the list of modes it names and an optional boolean
 * level. Parse returns null for a missing element. Otherwise it collects every Mode child in order
 * through ParseMode and reads Level as a nullable bool.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Xml.Linq;

namespace Dalledor.Onvif.Imaging
{
    public class ToneCompensationOptions
    {
        private static class Schema
        {
            public static readonly XName Mode = XName.Get("Mode", "http://www.onvif.org/ver10/schema");
            public static readonly XName Level = XName.Get("Level", "http://www.onvif.org/ver10/schema");
        }

        public ToneCompensationOptions(List<ToneCompensationMode> modes, bool? level)
        {
            this.Modes = modes;
            this.Level = level;
        }

        public List<ToneCompensationMode> Modes { get; set; }
        public bool? Level { get; set; }

        /// <summary>
        /// Only upper-case OFF, ON and AUTO are accepted. Other text throws FormatException, which
        /// stops the enclosing settings parse.
        /// </summary>
        private static ToneCompensationMode ParseMode(string value)
        {
            return value switch
            {
                "OFF" => ToneCompensationMode.Off,
                "ON" => ToneCompensationMode.On,
                "AUTO" => ToneCompensationMode.Auto,
                _ => throw new FormatException("Unknown tone compensation mode: " + value)
            };
        }

        [return: NotNullIfNotNull("element")]
        internal static ToneCompensationOptions Parse(XElement element)
        {
            if (element == null)
            {
                return default!;
            }

            // Empty rather than null when there are no Mode children.
            var modes = new List<ToneCompensationMode>();
            foreach (var modeElement in element.Elements(Schema.Mode))
            {
                modes.Add(ParseMode((string)modeElement));
            }

            // An absent Level gives null, and present Level text is read as an XML boolean.
            return new ToneCompensationOptions(
                modes,
                (bool?)element.Element(Schema.Level));
        }
    }
}
