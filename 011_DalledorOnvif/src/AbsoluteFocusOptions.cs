/*
 * Turns a focus options element in the ONVIF schema namespace into an immutable pair of float
 * ranges, one for position and one for speed. Parse returns null for a null element, requires a
 * Position child, and hands both children to Parsers.ParseFloatRange.
 */
using System.Diagnostics.CodeAnalysis;
using System.Xml.Linq;

namespace Dalledor.Onvif
{
    public class AbsoluteFocusOptions
    {
        public AbsoluteFocusOptions(Range<float> position, Range<float> speed)
        {
            Position = position;
            Speed = speed;
        }

        [return: NotNullIfNotNull("options")]
        internal static AbsoluteFocusOptions Parse(XElement options)
        {
            if (options == null)
            {
                return null;
            }

            var positionElement = options.RequireElement(Schema.Position);
            // Speed is looked up with Element rather than RequireElement, so a missing Speed child
            // reaches ParseFloatRange as null instead of being required here.
            var speedElement = options.Element(Schema.Speed);

            return new AbsoluteFocusOptions(
                position: Parsers.ParseFloatRange(positionElement),
                speed: Parsers.ParseFloatRange(speedElement));
        }

        public Range<float> Position { get; }
        public Range<float> Speed { get; }

        private static class Schema
        {
            public static readonly XName Position = XName.Get("Position", namespaceName: "http://www.onvif.org/ver10/schema");
            public static readonly XName Speed = XName.Get("Speed", namespaceName: "http://www.onvif.org/ver10/schema");
        }
    }
}
