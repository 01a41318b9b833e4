/*
 * Describes a two-dimensional pan/tilt space: its URI plus the allowed x and y ranges. Parse
 * requires the URI, XRange and YRange children. It turns the URI into a PanTiltSpace and reads
 * each range through Parsers.ParseFloatRange.
 */
using System.Xml.Linq;

namespace Dalledor.Onvif.PTZ
{
    public class Space2DDescription
    {
        internal static Space2DDescription Parse(XElement element)
        {
            XElement uriElement = element.RequireElement(Schema.URI);
            XElement xRangeElement = element.RequireElement(Schema.XRange);
            XElement yRangeElement = element.RequireElement(Schema.YRange);

            return new Space2DDescription(
                PanTiltSpace.Create((string)uriElement),
                Parsers.ParseFloatRange(xRangeElement),
                Parsers.ParseFloatRange(yRangeElement));
        }

        /// <summary>
        /// Space is typed as the general Space, though Parse passes the result of
        /// PanTiltSpace.Create.
        /// </summary>
        public Space2DDescription(Space space, Range<float> xRange, Range<float> yRange)
        {
            Space = space;
            XRange = xRange;
            YRange = yRange;
        }

        public Space Space { get; }

        public Range<float> XRange { get; }

        public Range<float> YRange { get; }

        private static class Schema
        {
            public static readonly XName URI = XName.Get("URI", "http://www.onvif.org/ver10/schema");
            public static readonly XName XRange = XName.Get("XRange", "http://www.onvif.org/ver10/schema");
            public static readonly XName YRange = XName.Get("YRange", "http://www.onvif.org/ver10/schema");
        }
    }
}
