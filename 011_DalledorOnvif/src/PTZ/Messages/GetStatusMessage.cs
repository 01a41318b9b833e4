/*
 * Builds the GetStatus request for a profile token and reads the reply into a PTZStatus.
 * ParseResponse walks Body, GetStatusResponse and PTZStatus in turn, requiring each one, and hands
 * the innermost element to PTZStatus.Parse.
 */
using System.Xml.Linq;

namespace Dalledor.Onvif.PTZ.Messages
{
    internal static class GetStatusMessage
    {
        public static XDocument BuildRequest(string profileToken)
        {
            return Envelope.WrapRequest(new XElement(
                Schema.GetStatus,
                new XAttribute(XNamespace.Xmlns + "tptz", "http://www.onvif.org/ver20/ptz/wsdl"),
                new XElement(Schema.ProfileToken, profileToken)
                ));
        }

        public static PTZStatus ParseResponse(XDocument response)
        {
            return PTZStatus.Parse(
                response
                .GetBody()
                .RequireElement(Schema.GetStatusResponse)
                .RequireElement(Schema.PTZStatus));
        }

        private static class Schema
        {
            public static readonly XName GetStatus = XName.Get("GetStatus", "http://www.onvif.org/ver20/ptz/wsdl");
            public static readonly XName ProfileToken = XName.Get("ProfileToken", "http://www.onvif.org/ver20/ptz/wsdl");

            public static readonly XName GetStatusResponse = XName.Get("GetStatusResponse", "http://www.onvif.org/ver20/ptz/wsdl");
            /// <summary>
            /// This name is in the ptz wsdl namespace, while the children that PTZStatus.Parse
            /// reads are in the ver10 schema namespace.
            /// </summary>
            public static readonly XName PTZStatus = XName.Get("PTZStatus", "http://www.onvif.org/ver20/ptz/wsdl");
        }
    }
}
