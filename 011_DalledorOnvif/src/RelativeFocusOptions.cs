/*
 * Holds the distance range and the optional speed range for relative focus, read from a reply
 * element.
 */
using System.Xml.Linq;

namespace Dalledor.Onvif;

public class RelativeFocusOptions
{
    internal static RelativeFocusOptions? Parse(XElement? options)
    {
        if (options is null)
        {
            return null;
        }
        var distanceElement = options.RequireElement(Schema.Distance);
        // Distance goes through RequireElement, but Speed uses Element, which gives null when the
        // child is absent. That null is passed on to Parsers.ParseFloatRange.
        var speedElement = options.Element(Schema.Speed);
        return new RelativeFocusOptions(Parsers.ParseFloatRange(distanceElement), Parsers.ParseFloatRange(speedElement));
    }

    public RelativeFocusOptions(Range<float> distance, Range<float>? speed)
    {
        Distance = distance;
        Speed = speed;
    }

    public Range<float> Distance { get; }
    public Range<float>? Speed { get; }


    private static class Schema
    {
        public static readonly XName Distance = XName.Get(nameof(Distance), "http://www.onvif.org/ver10/schema");
        public static readonly XName Speed = XName.Get(nameof(Speed), "http://www.onvif.org/ver10/schema");
    }
}
