/*
 * Reads a noise reduction element into its single Level value and returns null when the element is
 * missing.
 */
using System.Diagnostics.CodeAnalysis;
using System.Xml.Linq;

namespace Dalledor.Onvif.Imaging
{
    public class NoiseReductionOptions
    {
        private static class Schema
        {
            public static readonly XName Level = XName.Get("Level", "http://www.onvif.org/ver10/schema");
        }

        public NoiseReductionOptions(float level)
        {
            this.Level = level;
        }

        public float Level { get; set; }

        [return: NotNullIfNotNull("element")]
        internal static NoiseReductionOptions Parse(XElement element)
        {
            if (element == null)
            {
                return default!;
            }

            // Level is read with a non-nullable float cast, unlike the optional numbers in sibling
            // settings, so the value is treated as present whenever the element exists.
            return new NoiseReductionOptions(
                (float)element.RequireElement(Schema.Level));
        }
    }
}
