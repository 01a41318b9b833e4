/*
 * Builds the parameterless capabilities request for the imaging service and turns the reply's
 * Capabilities element into a Capabilities object. BuildRequest sends an empty
 * GetServiceCapabilities element through Envelope.WrapRequest. ParseResponse follows the body, the
 * response element and Capabilities before calling Capabilities.Parse.
 */
using System.Xml.Linq;

namespace Dalledor.Onvif.Imaging.Messages
{
    internal static class GetServiceCapabilitiesMessage
    {
        private static class Schema
        {
            public static XName GetServiceCapabilities =
                XName.Get("GetServiceCapabilities", "http://www.onvif.org/ver20/imaging/wsdl");

            public static XName GetServiceCapabilitiesResponse =
                XName.Get("GetServiceCapabilitiesResponse", "http://www.onvif.org/ver20/imaging/wsdl");

            public static XName Capabilities = XName.Get("Capabilities", "http://www.onvif.org/ver20/imaging/wsdl");
        }

        /// <summary>
        /// No video source token is needed, so the operation element carries only its namespace
        /// declaration.
        /// </summary>
        public static XDocument BuildRequest()
        {
            return Envelope.WrapRequest(
                new XElement(
                    Schema.GetServiceCapabilities,
                    new XAttribute(XNamespace.Xmlns + "timg", "http://www.onvif.org/ver20/imaging/wsdl")));
        }

        public static Capabilities ParseResponse(XDocument response)
        {
            return Capabilities.Parse(
                Envelope.GetBody(response).RequireElement(Schema.GetServiceCapabilitiesResponse)
                    .RequireElement(Schema.Capabilities));
        }
    }
}
