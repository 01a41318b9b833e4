/*
 * Builds a PTZ Stop request for a profile that states whether pan/tilt and zoom motion should
 * stop, and checks that the reply carries StopResponse.
 */
using System.Xml.Linq;

namespace Dalledor.Onvif.PTZ.Messages;

internal static class StopMessage
{
    public static XDocument BuildRequest(string profileToken, bool panTilt, bool zoom)
    {
        // PanTilt and Zoom are always sent, and LINQ to XML writes their bool content as "true" or
        // "false", so Stop(token, true, false) asks to stop pan/tilt only.
        return Envelope.WrapRequest(new XElement(Schema.Stop,
            new XAttribute(XNamespace.Xmlns + "tptz", "http://www.onvif.org/ver20/ptz/wsdl"),
            new XElement(Schema.ProfileToken, profileToken),
            new XElement(Schema.PanTilt, panTilt),
            new XElement(Schema.Zoom, zoom)));
    }

    public static void ParseResponse(XDocument response)
    {
        var body = response.GetBody();
        body.RequireElement(Schema.StopResponse);
    }

    private static class Schema
    {
        public static readonly XName Stop = XName.Get(@"Stop", @"http://www.onvif.org/ver20/ptz/wsdl");
        public static readonly XName ProfileToken = XName.Get(@"ProfileToken", @"http://www.onvif.org/ver20/ptz/wsdl");
        /// <summary>
        /// Unlike in RelativeMove, these flags sit in the PTZ wsdl namespace rather than the schema
        /// namespace.
        /// </summary>
        public static readonly XName PanTilt = XName.Get(@"PanTilt", @"http://www.onvif.org/ver20/ptz/wsdl");
        public static readonly XName Zoom = XName.Get(@"Zoom", @"http://www.onvif.org/ver20/ptz/wsdl");
        public static readonly XName StopResponse = XName.Get(@"StopResponse", @"http://www.onvif.org/ver20/ptz/wsdl");
    }
}
