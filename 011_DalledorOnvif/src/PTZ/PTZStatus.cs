/*
 * Reads a PTZStatus element into an immutable snapshot. Position and MoveStatus are optional
 * children; each is parsed only when present and is otherwise left null. Error is the element's
 * text, or null when absent, and UtcTime is required.
 */
using System.Xml.Linq;

namespace Dalledor.Onvif.PTZ
{
    public class PTZStatus
    {
        internal static PTZStatus Parse(XElement element)
        {
            XElement positionElement = element.Element(Schema.Position);
            XElement moveStatusElement = element.Element(Schema.MoveStatus);
            // Casting to string yields null when Error is missing, so a null Error means no error
            // element was sent.
            string error = (string)element.Element(Schema.Error);
            // The explicit DateTime conversion parses the text as an XML dateTime, and its Kind
            // follows the zone in the text; for example, a trailing Z yields DateTimeKind.Utc.
            DateTime utcTime = (DateTime)XContainerExtensions.RequireElement(element, Schema.UtcTime);

            return new PTZStatus(
                positionElement != null ? PTZVector.Parse(positionElement) : null,
                moveStatusElement != null ? PTZMoveStatus.Parse(moveStatusElement) : null,
                error,
                utcTime);
        }

        public PTZStatus(PTZVector position, PTZMoveStatus moveStatus, string error, DateTime utcTime)
        {
            Position = position;
            MoveStatus = moveStatus;
            Error = error;
            UtcTime = utcTime;
        }

        public PTZVector Position { get; }

        public PTZMoveStatus MoveStatus { get; }

        public string Error { get; }

        public DateTime UtcTime { get; }

        private static class Schema
        {
            public static XName Position = XName.Get("Position", "http://www.onvif.org/ver10/schema");
            public static XName MoveStatus = XName.Get("MoveStatus", "http://www.onvif.org/ver10/schema");
            public static XName Error = XName.Get("Error", "http://www.onvif.org/ver10/schema");
            public static XName UtcTime = XName.Get("UtcTime", "http://www.onvif.org/ver10/schema");
        }
    }
}
