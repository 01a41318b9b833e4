/*
 * Reads a PTZ vector whose pan/tilt and zoom parts are each optional. Parse looks for PanTilt and
 * Zoom children and delegates each one to Vector2D.Parse or Vector1D.Parse; an absent child
 * becomes a null value.
 */
using System.Xml.Linq;

namespace Dalledor.Onvif.PTZ
{
    public class PTZVector
    {
        internal static PTZVector Parse(XElement element)
        {
            XElement panTiltElement = element.Element(Schema.PanTilt);
            XElement zoomElement = element.Element(Schema.Zoom);

            return new PTZVector(
                panTiltElement != null ? Vector2D.Parse(panTiltElement) : default(Vector2D?),
                zoomElement != null ? Vector1D.Parse(zoomElement) : default(Vector1D?)
                );
        }

        public PTZVector(Vector2D? panTilt, Vector1D? zoom)
        {
            PanTilt = panTilt;
            Zoom = zoom;
        }

        public Vector2D? PanTilt { get; }

        public Vector1D? Zoom { get; }

        private static class Schema
        {
            public static XName PanTilt = XName.Get("PanTilt", "http://www.onvif.org/ver10/schema");
            public static XName Zoom = XName.Get("Zoom", "http://www.onvif.org/ver10/schema");
        }
    }
}
