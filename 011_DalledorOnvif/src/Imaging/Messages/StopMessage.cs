/*
 * Builds the SOAP request for the ONVIF imaging Stop operation: a Stop element holding the video
 * source token, wrapped by Envelope.WrapRequest. ParseResponse checks the StopResponse reply.
 */
using System.Xml.Linq;

namespace Dalledor.Onvif.Imaging.Messages
{
    internal static class StopMessage
    {
        private static class Schema
        {
            public static XName Stop = XName.Get("Stop", "http://www.onvif.org/ver20/imaging/wsdl");
            public static XName VideoSourceToken = XName.Get("VideoSourceToken", "http://www.onvif.org/ver20/imaging/wsdl");
            public static XName StopResponse = XName.Get("StopResponse", "http://www.onvif.org/ver20/imaging/wsdl");
        }

        public static XDocument BuildRequest(string videoSourceToken)
        {
            // Only timg is declared, since no element here comes from the ver10 schema namespace.
            var stop = new XElement(Schema.Stop,
                new XAttribute(XNamespace.Xmlns + "timg", "http://www.onvif.org/ver20/imaging/wsdl"),
                new XElement(Schema.VideoSourceToken, videoSourceToken)
                );

            return Envelope.WrapRequest(stop);
        }

        public static void ParseResponse(XDocument response)
        {
            response.GetBody().RequireElement(Schema.StopResponse);
        }
    }
}
