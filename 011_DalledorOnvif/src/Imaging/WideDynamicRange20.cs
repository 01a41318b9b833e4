/*
 * Reads a wide dynamic range element into an on or off mode and an optional level. A null element
 * gives a null result, so ImagingSettings20 can pass a missing child straight in.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Xml.Linq;

namespace Dalledor.Onvif.Imaging
{
    public class WideDynamicRange20
    {
        private static class Schema
        {
            public static readonly XName Mode = XName.Get("Mode", "http://www.onvif.org/ver10/schema");
            public static readonly XName Level = XName.Get("Level", "http://www.onvif.org/ver10/schema");
        }

        public WideDynamicRange20(WideDynamicMode mode, float? level)
        {
            this.Mode = mode;
            this.Level = level;
        }

        public WideDynamicMode Mode { get; set; }
        public float? Level { get; set; }

        /// <summary>
        /// Accepts exactly OFF and ON; any other mode text, including AUTO, throws FormatException.
        /// </summary>
        private static WideDynamicMode ParseMode(string value)
        {
            return value switch
            {
                "OFF" => WideDynamicMode.Off,
                "ON" => WideDynamicMode.On,
                _ => throw new FormatException("Unknown wide dynamic mode: " + value)
            };
        }

        [return: NotNullIfNotNull("element")]
        internal static WideDynamicRange20 Parse(XElement element)
        {
            if (element == null)
            {
                return default!;
            }

            // Mode comes through RequireElement while Level uses a nullable cast, so a reply with
            // Mode ON and no Level yields a null Level.
            return new WideDynamicRange20(
                ParseMode((string)element.RequireElement(Schema.Mode)),
                (float?)element.Element(Schema.Level));
        }
    }
}
