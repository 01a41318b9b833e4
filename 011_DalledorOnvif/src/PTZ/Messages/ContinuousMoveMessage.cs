/*
 * Builds the SOAP request that starts a continuous pan/tilt/zoom motion and checks the reply.
 * BuildRequest puts the profile token and a Velocity element under ContinuousMove and adds the
 * pan/tilt and zoom speeds to Velocity when they are given. It appends an optional Timeout and
 * hands the element to Envelope.WrapRequest. ParseResponse only looks for ContinuousMoveResponse
 * in the body.
 */
using System.Xml.Linq;

namespace Dalledor.Onvif.PTZ.Messages
{
    internal static class ContinuousMoveMessage
    {
        public static XDocument BuildRequest(string profileToken, PanTilt? panTiltSpeed, Zoom? zoomSpeed, TimeSpan? timeout)
        {
            // Velocity is always emitted, and stays empty when both speeds are null; it is looked
            // up again just below so the speed vectors can be attached to it.
            XElement requestElement = new XElement(
                Schema.ContinuousMove,
                new XAttribute(XNamespace.Xmlns + "tptz", "http://www.onvif.org/ver20/ptz/wsdl"),
                new XAttribute(XNamespace.Xmlns + "tt", "http://www.onvif.org/ver10/schema"),
                new XElement(Schema.ProfileToken, profileToken),
                new XElement(Schema.Velocity)
                );

            var velocityElement = requestElement.Element(Schema.Velocity);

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
                velocityElement.Add(panTiltElement);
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
                velocityElement.Add(zoomElement);
            }

            if (timeout != null)
            {
                // Timeout goes after Velocity. The TimeSpan is passed as element content, which
                // LINQ to XML writes as an xs:duration string; for example, 5 seconds becomes
                // PT5S.
                requestElement.Add(new XElement(Schema.Timeout, timeout.Value));
            }
            return Envelope.WrapRequest(requestElement);
        }

        /// <summary>
        /// Returns nothing; the call stands or falls solely on the RequireElement lookup of
        /// ContinuousMoveResponse.
        /// </summary>
        public static void ParseResponse(XDocument response)
        {
            response
                .GetBody()
                .RequireElement(Schema.ContinuousMoveResponse);
        }

        private static class Schema
        {
            public static XName X = XName.Get("x");
            public static XName Y = XName.Get("y");
            public static XName Space = XName.Get("space");

            public static readonly XName ContinuousMove = XName.Get("ContinuousMove", "http://www.onvif.org/ver20/ptz/wsdl");
            public static readonly XName ProfileToken = XName.Get("ProfileToken", "http://www.onvif.org/ver20/ptz/wsdl");
            public static readonly XName Velocity = XName.Get("Velocity", "http://www.onvif.org/ver20/ptz/wsdl");
            public static readonly XName PanTilt = XName.Get("PanTilt", "http://www.onvif.org/ver10/schema");
            public static readonly XName Zoom = XName.Get("Zoom", "http://www.onvif.org/ver10/schema");
            public static readonly XName Timeout = XName.Get("Timeout", "http://www.onvif.org/ver20/ptz/wsdl");

            public static readonly XName ContinuousMoveResponse = XName.Get("ContinuousMoveResponse", "http://www.onvif.org/ver20/ptz/wsdl");
        }
    }
}
