/*
 * Builds a PTZ RelativeMove request from a profile token, optional pan/tilt and zoom steps and
 * optional speeds, and checks that the reply holds RelativeMoveResponse. Each vector becomes a
 * PanTilt or Zoom element with x and y attributes (only x for zoom), plus a space attribute when a
 * coordinate space is set. Steps go under Translation and speeds go under Speed.
 */
using System.Xml.Linq;

namespace Dalledor.Onvif.PTZ.Messages;

internal static class RelativeMoveMessage
{
    public static XDocument BuildRequest(
        string profileToken,
        PanTilt? panTilt, Zoom? zoom,
        PanTilt? panTiltSpeed, Zoom? zoomSpeed)
    {
        // Translation is created up front and attached to the body, so it is always sent, and
        // stays empty when neither panTilt nor zoom is given.
        var translation = new XElement(Schema.Translation);
        var body = new XElement(Schema.RelativeMove,
            new XAttribute(XNamespace.Xmlns + "tptz", "http://www.onvif.org/ver20/ptz/wsdl"),
            new XAttribute(XNamespace.Xmlns + "tt", "http://www.onvif.org/ver10/schema"),
            new XElement(Schema.ProfileToken, profileToken), translation);
        if (panTilt != null)
        {
            // Pan goes into x and Tilt into y as unqualified attributes.
            var pt = new XElement(Schema.PanTilt, new[] { new XAttribute(Schema.X, panTilt.Value.Pan), new XAttribute(Schema.Y, panTilt.Value.Tilt) });
            // The space attribute is omitted when no Space is set; otherwise it carries the
            // space's Uri.
            if (panTilt.Value.Space != null)
                pt.Add(new XAttribute(Schema.Space, panTilt.Value.Space.Uri));
            translation.Add(pt);
        }
        if (zoom != null)
        {
            var z = new XElement(Schema.Zoom, new XAttribute(Schema.X, zoom.Value.Value));
            if (zoom.Value.Space != null)
                z.Add(new XAttribute(Schema.Space, zoom.Value.Space.Uri));
            translation.Add(z);
        }
        // Unlike Translation, Speed is only added when at least one speed is given, and it is
        // appended last, giving the order ProfileToken, Translation, Speed.
        if (panTiltSpeed != null || zoomSpeed != null)
        {
            var speed = new XElement(Schema.Speed);
            body.Add(speed);
            if (panTiltSpeed != null)
            {
                var pt = new XElement(Schema.PanTilt, new[] { new XAttribute(Schema.X, panTiltSpeed.Value.Pan), new XAttribute(Schema.Y, panTiltSpeed.Value.Tilt) });
                if (panTiltSpeed.Value.Space != null)
                    pt.Add(new XAttribute(Schema.Space, panTiltSpeed.Value.Space.Uri));
                speed.Add(pt);
            }
            if (zoomSpeed != null)
            {
                // Zoom speed reuses the x attribute for its single value.
                var z = new XElement(Schema.Zoom, new XAttribute(Schema.X, zoomSpeed.Value.Value));
                if (zoomSpeed.Value.Space != null)
                    z.Add(new XAttribute(Schema.Space, zoomSpeed.Value.Space.Uri));
                speed.Add(z);
            }
        }
        return Envelope.WrapRequest(body);
    }

    /// <summary>
    /// Returns nothing; it only checks that RelativeMoveResponse is present in the body.
    /// </summary>
    public static void ParseResponse(XDocument response)
    {
        var body = response.GetBody();
        body.RequireElement(Schema.RelativeMoveResponse);
    }

    private static class Schema
    {
        /// <summary>
        /// x, y and space have no namespace because they are written as attributes rather than
        /// child elements.
        /// </summary>
        public static XName X = XName.Get("x");
        public static XName Y = XName.Get("y");
        public static XName Space = XName.Get("space");
        public static readonly XName RelativeMove = XName.Get(@"RelativeMove", @"http://www.onvif.org/ver20/ptz/wsdl");
        public static readonly XName ProfileToken = XName.Get(@"ProfileToken", @"http://www.onvif.org/ver20/ptz/wsdl");
        public static readonly XName Translation = XName.Get(@"Translation", @"http://www.onvif.org/ver20/ptz/wsdl");
        public static readonly XName PanTilt = XName.Get(@"PanTilt", @"http://www.onvif.org/ver10/schema");
        public static readonly XName Zoom = XName.Get(@"Zoom", @"http://www.onvif.org/ver10/schema");
        public static readonly XName Speed = XName.Get(@"Speed", @"http://www.onvif.org/ver20/ptz/wsdl");
        public static readonly XName RelativeMoveResponse = XName.Get(@"RelativeMoveResponse", @"http://www.onvif.org/ver20/ptz/wsdl");
    }
}
