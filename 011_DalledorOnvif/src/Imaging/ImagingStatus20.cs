/*
 * Wraps the focus status read from an imaging status element; a missing FocusStatus20 child leaves
 * FocusStatus null instead of failing.
 */
using System.Xml.Linq;

namespace Dalledor.Onvif.Imaging
{
    public class ImagingStatus20
    {
        private static class Schema
        {
            public static readonly XName FocusStatus20 = XName.Get("FocusStatus20", "http://www.onvif.org/ver10/schema");
        }

        public ImagingStatus20(FocusStatus20 focusStatus)
        {
            this.FocusStatus = focusStatus;
        }

        public FocusStatus20 FocusStatus { get; }

        /// <summary>
        /// FocusStatus20.Parse has no null check, so this presence check keeps an absent child from
        /// reaching it.
        /// </summary>
        internal static ImagingStatus20 Parse(XElement element)
        {
            var focusStatus20Element = element.Element(Schema.FocusStatus20);
            return new ImagingStatus20(focusStatus20Element != null ? FocusStatus20.Parse(focusStatus20Element) : default!);
        }
    }
}
