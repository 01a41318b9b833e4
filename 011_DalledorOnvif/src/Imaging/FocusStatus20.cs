/*
 * Holds a snapshot of focus state read from a status element: a position, a movement status and an
 * optional error text, all fixed after construction.
 */
using System.Xml.Linq;

namespace Dalledor.Onvif.Imaging
{
    public class FocusStatus20
    {
        private static class Schema
        {
            public static readonly XName Position = XName.Get("Position", "http://www.onvif.org/ver10/schema");
            public static readonly XName MoveStatus = XName.Get("MoveStatus", "http://www.onvif.org/ver10/schema");
            public static readonly XName Error = XName.Get("Error", "http://www.onvif.org/ver10/schema");
        }

        /// <summary>
        /// This Parse has no null check of its own. Position and MoveStatus are read through
        /// RequireElement, while a missing Error child leaves Error null through the string cast.
        /// </summary>
        internal static FocusStatus20 Parse(XElement element)
        {
            return new FocusStatus20(
                (float)element.RequireElement(Schema.Position),
                Parsers.ParseMoveStatus((string)element.RequireElement(Schema.MoveStatus)),
                (string)element.Element(Schema.Error));
        }

        public FocusStatus20(float position, MoveStatus moveStatus, string error)
        {
            this.Position = position;
            this.MoveStatus = moveStatus;
            this.Error = error;
        }

        public float Position { get; }
        public MoveStatus MoveStatus { get; }
        public string Error { get; }
    }
}
