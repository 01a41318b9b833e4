/*
 * Builds the SOAP request for an absolute pan/tilt/zoom move and checks the device's reply.
 * BuildRequest puts the profile token and a Position element under AbsoluteMove. It fills Position
 * with whichever of pan/tilt and zoom are given. It adds a Speed element only when at least one
 * speed is given, then passes the finished element to Envelope.WrapRequest. ParseResponse only
 * requires that the body contain an AbsoluteMoveResponse element, and it returns nothing.
 */
using System.Xml.Linq;

namespace Dalledor.Onvif.PTZ.Messages
{
    internal static class AbsoluteMoveMessage
    {
        public static XDocument BuildRequest(string profileToken, PanTilt? panTilt, Zoom? zoom, PanTilt? panTiltSpeed, Zoom? zoomSpeed)
        {
            // The tptz and tt prefix declarations sit on the root so that child elements in the
            // PTZ wsdl and schema namespaces are written with these prefixes rather than generated
            // ones. Position is created empty here and filled below; it stays in the request even
            // when neither pan/tilt nor zoom is given.
            XElement absoluteMoveElement = new XElement(
                Schema.AbsoluteMove,
                new XAttribute(XNamespace.Xmlns + "tptz", "http://www.onvif.org/ver20/ptz/wsdl"),
                new XAttribute(XNamespace.Xmlns + "tt", "http://www.onvif.org/ver10/schema"),
                new XElement(Schema.ProfileToken, profileToken),
                new XElement(Schema.Position)
                );

            var positionElement = absoluteMoveElement.Element(Schema.Position);

            if (panTilt != null)
            {
                XElement panTiltElement = new XElement(
                    Schema.PanTilt,
                    new XAttribute(Schema.X, panTilt.Value.Pan),
                    new XAttribute(Schema.Y, panTilt.Value.Tilt)
                    );

                // The space attribute is written only when the caller picked a coordinate space;
                // otherwise the element carries just x and y.
                if (panTilt.Value.Space != null)
                {
                    panTiltElement.Add(new XAttribute(Schema.Space, panTilt.Value.Space.Uri));
                }
                positionElement.Add(panTiltElement);
            }

            if (zoom != null)
            {
                XElement zoomElement = new XElement(
                    Schema.Zoom,
                    new XAttribute(Schema.X, zoom.Value.Value)
                    );

                if (zoom.Value.Space != null)
                {
                    zoomElement.Add(new XAttribute(Schema.Space, zoom.Value.Space.Uri));
                }
                positionElement.Add(zoomElement);
            }

            if (panTiltSpeed != null || zoomSpeed != null)
            {
                // positionElement is reused here to point at the new Speed element, so the appends
                // below go into Speed, not Position. Speed is added after Position, which keeps
                // that child order in the request.
                absoluteMoveElement.Add(positionElement = new XElement(Schema.Speed));

                if (panTiltSpeed != null)
                {
                    XElement panTiltElement = new(
                        Schema.PanTilt,
                        new XAttribute(Schema.X, panTiltSpeed.Value.Pan),
                        new XAttribute(Schema.Y, panTiltSpeed.Value.Tilt)
                        );

                    if (panTiltSpeed.Value.Space != null)
                    {
                        panTiltElement.Add(new XAttribute(Schema.Space, panTiltSpeed.Value.Space.Uri));
                    }
                    positionElement.Add(panTiltElement);
                }

                if (zoomSpeed != null)
                {
                    XElement zoomElement = new(
                        Schema.Zoom,
                        new XAttribute(Schema.X, zoomSpeed.Value.Value)
                        );

                    if (zoomSpeed.Value.Space != null)
                    {
                        zoomElement.Add(new XAttribute(Schema.Space, zoomSpeed.Value.Space.Uri));
                    }
                    positionElement.Add(zoomElement);
                }
            }
            return Envelope.WrapRequest(absoluteMoveElement);
        }

        /// <summary>
        /// Yields no value; the only check is the RequireElement lookup of AbsoluteMoveResponse
        /// inside the body, and any other content of the response is ignored.
        /// </summary>
        public static void ParseResponse(XDocument response)
        {
            response
                .GetBody()
                .RequireElement(Schema.AbsoluteMoveResponse);
        }

        private static class Schema
        {
            /// <summary>
            /// Attribute names are in no namespace, unlike the element names below, to match the x,
            /// y and space attributes written onto PanTilt and Zoom.
            /// </summary>
            public static XName X = XName.Get("x");
            public static XName Y = XName.Get("y");
            public static XName Space = XName.Get("space");

            public static readonly XName AbsoluteMove = XName.Get("AbsoluteMove", "http://www.onvif.org/ver20/ptz/wsdl");
            public static readonly XName ProfileToken = XName.Get("ProfileToken", "http://www.onvif.org/ver20/ptz/wsdl");
            public static readonly XName Position = XName.Get("Position", "http://www.onvif.org/ver20/ptz/wsdl");
            public static readonly XName PanTilt = XName.Get("PanTilt", "http://www.onvif.org/ver10/schema");
            public static readonly XName Zoom = XName.Get("Zoom", "http://www.onvif.org/ver10/schema");
            public static readonly XName Speed = XName.Get("Speed", "http://www.onvif.org/ver20/ptz/wsdl");

            public static readonly XName AbsoluteMoveResponse = XName.Get("AbsoluteMoveResponse", "http://www.onvif.org/ver20/ptz/wsdl");
        }
    }
}
