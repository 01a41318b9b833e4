/*
 * Builds SOAP requests for the ONVIF imaging Move operation and checks the device's reply. Each of
 * the three public builders wraps one focus mode (absolute, relative or continuous) in its own
 * element. All three pass that element to BuildRequest, which adds the Move body with the video
 * source token and hands it to Envelope.WrapRequest. ParseResponse handles the reply and returns
 * nothing to the caller.
 */
using System.Xml.Linq;

namespace Dalledor.Onvif.Imaging.Messages
{
    internal static class MoveMessage
    {
        /// <summary>
        /// Move, VideoSourceToken, Focus and MoveResponse are in the imaging wsdl namespace, while
        /// the focus-mode elements and their children use the shared ver10 schema namespace.
        /// </summary>
        private static class Schema
        {
            public static readonly XName Move = XName.Get("Move", "http://www.onvif.org/ver20/imaging/wsdl");
            public static readonly XName VideoSourceToken = XName.Get("VideoSourceToken", "http://www.onvif.org/ver20/imaging/wsdl");
            public static readonly XName Focus = XName.Get("Focus", "http://www.onvif.org/ver20/imaging/wsdl");
            public static readonly XName Absolute = XName.Get("Absolute", "http://www.onvif.org/ver10/schema");
            public static readonly XName Position = XName.Get("Position", "http://www.onvif.org/ver10/schema");
            public static readonly XName Speed = XName.Get("Speed", "http://www.onvif.org/ver10/schema");
            public static readonly XName Relative = XName.Get("Relative", "http://www.onvif.org/ver10/schema");
            public static readonly XName Distance = XName.Get("Distance", "http://www.onvif.org/ver10/schema");
            public static readonly XName Continuous = XName.Get("Continuous", "http://www.onvif.org/ver10/schema");
            public static readonly XName MoveResponse = XName.Get("MoveResponse", "http://www.onvif.org/ver20/imaging/wsdl");
        }

        public static XDocument BuildRequestAbsolute(string videoSoureceToken,
            float position, float? speed = null)
        {
            // Speed is optional and, when given, is added after Position as a sibling child. For
            // example, position 0.5 with speed 1 yields Absolute holding Position 0.5 and then
            // Speed 1.
            var focus = new XElement(Schema.Absolute, new XElement(Schema.Position, position));
            if (speed.HasValue)
                focus.Add(new XElement(Schema.Speed, speed.Value));
            return BuildRequest(videoSoureceToken, focus);
        }

        public static XDocument BuildRequestRelative(string videoSoureceToken,
            float distance, float? speed = null)
        {
            // Same layout as the absolute case, with Distance in place of Position; a null speed
            // leaves the Speed element out entirely.
            var focus = new XElement(Schema.Relative, new XElement(Schema.Distance, distance));
            if (speed.HasValue)
                focus.Add(new XElement(Schema.Speed, speed.Value));
            return BuildRequest(videoSoureceToken, focus);
        }

        public static XDocument BuildRequestContinuous(string videoSoureceToken, float speed)
        {
            // Continuous mode carries only a speed, which is required here, so there is no
            // optional branch.
            var focus = new XElement(Schema.Continuous, new XElement(Schema.Speed, speed));
            return BuildRequest(videoSoureceToken, focus);
        }

        private static XDocument BuildRequest(string videoSoureceToken, XElement focus)
        {
            // Declaring the timg and tt prefixes on Move makes both namespaces serialize under
            // those prefixes throughout the body. The token element is placed before Focus.
            var body = new XElement(Schema.Move,
                new XAttribute(XNamespace.Xmlns + "timg", "http://www.onvif.org/ver20/imaging/wsdl"),
                new XAttribute(XNamespace.Xmlns + "tt", "http://www.onvif.org/ver10/schema"),
                new XElement(Schema.VideoSourceToken, videoSoureceToken),
                new XElement(Schema.Focus, focus));

            return Envelope.WrapRequest(body);
        }

        public static void ParseResponse(XDocument response)
        {
            // Only the MoveResponse name is passed to RequireElement; the response's contents are
            // not read.
            response.GetBody().RequireElement(Schema.MoveResponse);
        }
    }
}
