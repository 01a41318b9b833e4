/*
 * Parses an image stabilization element into the list of modes it names and an optional float
 * range for the level. Parse collects every Mode child in document order through ParseMode and
 * hands a Level child, if present, to Parsers.ParseFloatRange. A null element gives a null result.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Xml.Linq;

namespace Dalledor.Onvif.Imaging
{
    public class ImageStabilizationOptions
    {
        private static class Schema
        {
            public static readonly XName Mode = XName.Get("Mode", "http://www.onvif.org/ver10/schema");
            public static readonly XName Level = XName.Get("Level", "http://www.onvif.org/ver10/schema");
        }

        public ImageStabilizationOptions(List<ImageStabilizationMode> modes, Range<float> level)
        {
            this.Modes = modes;
            this.Level = level;
        }

        public List<ImageStabilizationMode> Modes { get; set; }
        public Range<float> Level { get; set; }

        /// <summary>
        /// Matches exact strings. OFF, ON and AUTO are upper case but Extended is mixed case, so
        /// EXTENDED or a lower-case value throws FormatException.
        /// </summary>
        private static ImageStabilizationMode ParseMode(string value)
        {
            return value switch
            {
                "OFF" => ImageStabilizationMode.Off,
                "ON" => ImageStabilizationMode.On,
                "AUTO" => ImageStabilizationMode.Auto,
                "Extended" => ImageStabilizationMode.Extended,
                _ => throw new FormatException("Unknown image stabilization mode: " + value)
            };
        }

        [return: NotNullIfNotNull("element")]
        internal static ImageStabilizationOptions Parse(XElement element)
        {
            if (element == null)
            {
                return default!;
            }

            // Modes is a list even when there are no Mode children, so it is empty rather than
            // null for any element that exists.
            var modes = new List<ImageStabilizationMode>();
            foreach (var modeElement in element.Elements(Schema.Mode))
            {
                modes.Add(ParseMode((string)modeElement));
            }

            // Level is optional, so its presence is checked before ParseFloatRange is called, and
            // an absent Level leaves the range null.
            var levelElement = element.Element(Schema.Level);

            return new ImageStabilizationOptions(
                modes,
                levelElement != null ? Parsers.ParseFloatRange(levelElement) : default!);
        }
    }
}
