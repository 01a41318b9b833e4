/*
 * Immutable pan/tilt point with an optional pan/tilt space. Parse requires the x and y attributes
 * and reads them as floats under XML number rules. It hands the optional space attribute text to
 * PanTiltSpace.Create.
 */
using System.Xml.Linq;

namespace Dalledor.Onvif.PTZ
{
    public readonly struct Vector2D
    {
        internal static Vector2D Parse(XElement element)
        {
            return new Vector2D(
                (float)element.RequireAttribute(Schema.X),
                (float)element.RequireAttribute(Schema.Y),
                PanTiltSpace.Create((string)element.Attribute(Schema.Space))
                );
        }

        /// <summary>
        /// space defaults to null, so callers can build a vector without naming a coordinate space.
        /// </summary>
        public Vector2D(float x, float y, PanTiltSpace space = null)
        {
            X = x;
            Y = y;
            Space = space;
        }

        public float X { get; }

        public float Y { get; }

        public PanTiltSpace Space { get; }

        private static class Schema
        {
            public static XName X = XName.Get("x");
            public static XName Y = XName.Get("y");
            public static XName Space = XName.Get("space");
        }
    }
}
