/*
 * Describes a one-dimensional space: its URI and the allowed x range read from XRange. Both
 * children are required, and Parse picks the space type from the URI prefix.
 */
using System.Xml.Linq;

namespace Dalledor.Onvif.PTZ
{
    public class Space1DDescription
    {
        internal static Space1DDescription Parse(XElement element)
        {
            string uri = (string)element.RequireElement(Schema.URI);
            XElement xRangeElement = element.RequireElement(Schema.XRange);
            Space space = null;

            if (uri != null)
            {
                // URIs under the PanTiltSpaces path produce a PanTiltSpace, as for pan/tilt speed
                // spaces; any other URI is treated as a zoom space.
                if (uri.StartsWith("http://www.onvif.org/ver10/tptz/PanTiltSpaces/"))
                {
                    space = PanTiltSpace.Create(uri);
                }
                else
                {
                    space = ZoomSpace.Create(uri);
                }
            }
            return new Space1DDescription(space, Parsers.ParseFloatRange(xRangeElement));
        }

        public Space1DDescription(Space space, Range<float> xRange)
        {
            Space = space;
            XRange = xRange;
        }

        public Space Space { get; }

        public Range<float> XRange { get; }

        private static class Schema
        {
            public static readonly XName URI = XName.Get("URI", "http://www.onvif.org/ver10/schema");
            public static readonly XName XRange = XName.Get("XRange", "http://www.onvif.org/ver10/schema");
        }
    }
}
