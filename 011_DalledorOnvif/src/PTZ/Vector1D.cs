/*
 * Immutable zoom value with an optional zoom space. Parse requires the x attribute and converts it
 * to float. It passes the space attribute text, or null when the attribute is absent, to
 * ZoomSpace.Create.
 */
using System.Xml.Linq;

namespace Dalledor.Onvif.PTZ
{
    public readonly struct Vector1D
    {
        internal static Vector1D Parse(XElement element)
        {
            return new Vector1D(
                (float)element.RequireAttribute(Schema.X),
                ZoomSpace.Create((string)element.Attribute(Schema.Space))
                );
        }

        public Vector1D(float x, ZoomSpace space = null)
        {
            X = x;
            Space = space;
        }

        public float X { get; }

        public ZoomSpace Space { get; }

        private static class Schema
        {
            public static XName X = XName.Get("x");
            public static XName Space = XName.Get("space");
        }
    }
}
