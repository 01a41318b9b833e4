/*
 * Reads a white balance element into a mode plus optional CrGain and CbGain values and returns
 * null when the element is absent. The Mode child is read through RequireElement and mapped by
 * ParseMode. Each gain stays null if its child is missing.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Xml.Linq;

namespace Dalledor.Onvif.Imaging
{
    public class WhiteBalance20
    {
        private static class Schema
        {
            public static readonly XName Mode = XName.Get("Mode", "http://www.onvif.org/ver10/schema");
            public static readonly XName CrGain = XName.Get("CrGain", "http://www.onvif.org/ver10/schema");
            public static readonly XName CbGain = XName.Get("CbGain", "http://www.onvif.org/ver10/schema");
        }

        public WhiteBalance20(WhiteBalanceMode mode, float? crGain, float? cbGain)
        {
            this.Mode = mode;
            this.CrGain = crGain;
            this.CbGain = cbGain;
        }

        public WhiteBalanceMode Mode { get; set; }
        public float? CrGain { get; set; }
        public float? CbGain { get; set; }

        /// <summary>
        /// Only upper-case AUTO and MANUAL are accepted; anything else throws FormatException.
        /// </summary>
        private static WhiteBalanceMode ParseMode(string value)
        {
            return value switch
            {
                "AUTO" => WhiteBalanceMode.Auto,
                "MANUAL" => WhiteBalanceMode.Manual,
                _ => throw new FormatException("Unknown white balance mode: " + value)
            };
        }

        [return: NotNullIfNotNull("element")]
        internal static WhiteBalance20 Parse(XElement element)
        {
            if (element == null)
            {
                return default!;
            }

            // The two gains are read independently, so a reply with only CrGain gives CrGain set
            // and CbGain null.
            return new WhiteBalance20(
                ParseMode((string)element.RequireElement(Schema.Mode)),
                (float?)element.Element(Schema.CrGain),
                (float?)element.Element(Schema.CbGain));
        }
    }
}
