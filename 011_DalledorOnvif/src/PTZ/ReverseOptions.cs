/*
 * Lists the reverse modes a device supports. Parse collects each Mode child in document order
 * through ParseMode, ignores other children, and wraps the resulting list.
 */
using System.Xml.Linq;

namespace Dalledor.Onvif.PTZ
{
    public class ReverseOptions
    {
        private static ReverseMode ParseMode(XElement element)
        {
            // Matching is exact and case-sensitive. OFF, ON and AUTO are uppercase and Extended is
            // mixed case, so a value such as "off" or "EXTENDED" throws FormatException and aborts
            // the whole Parse.
            switch ((string)element)
            {
                case "OFF":
                    return ReverseMode.Off;

                case "ON":
                    return ReverseMode.On;

                case "AUTO":
                    return ReverseMode.Auto;

                case "Extended":
                    return ReverseMode.Extended;

                default:
                    throw new FormatException();
            }
        }

        internal static ReverseOptions Parse(XElement element)
        {
            List<ReverseMode> modes = new List<ReverseMode>();

            foreach (XElement child in element.Elements())
            {
                if (child.Name == Schema.Mode)
                {
                    modes.Add(ParseMode(child));
                }
            }
            // With no Mode children, the result holds an empty list.
            return new ReverseOptions(modes);
        }

        public ReverseOptions(IReadOnlyList<ReverseMode> modes)
        {
            Modes = modes;
        }

        public IReadOnlyList<ReverseMode> Modes { get; }

        private static class Schema
        {
            public static XName Mode = XName.Get("Mode", "http://www.onvif.org/ver10/schema");
            public static XName Extension = XName.Get("Extension", "http://www.onvif.org/ver10/schema");
        }
    }
}
