/*
 * Parses a continuous focus options element into a single float range for focus speed. Unlike the
 * absolute options, Speed is required here. A null element returns null, and NotNullIfNotNull lets
 * nullability analysis treat a non-null argument as giving a non-null result.
 */
using System.Diagnostics.CodeAnalysis;
using System.Xml.Linq;

namespace Dalledor.Onvif
{
    public class ContinuousFocusOptions
    {
        public ContinuousFocusOptions(Range<float> speed)
        {
            Speed = speed;
        }

        [return: NotNullIfNotNull("options")]
        internal static ContinuousFocusOptions Parse(XElement options)
        {
            if (options == null)
            {
                return null;
            }

            var speedElement = options.RequireElement(Schema.Speed);

            return new ContinuousFocusOptions(speed: Parsers.ParseFloatRange(speedElement));
        }

        public Range<float> Speed { get; }

        private static class Schema
        {
            public static readonly XName Speed = XName.Get("Speed", namespaceName: "http://www.onvif.org/ver10/schema");
        }
    }
}
