/*
 * Builds the GetConfigurationOptions request for one configuration token and turns the reply into
 * a PTZConfigurationOptions object. The response path runs from Body to
 * GetConfigurationOptionsResponse to its PTZConfigurationOptions child, and each step is required.
 * PTZConfigurationOptions.Parse then reads that innermost element.
 */
using System.Xml.Linq;

namespace Dalledor.Onvif.PTZ.Messages
{
    internal static class GetConfigurationOptionsMessage
    {
        public static XDocument BuildRequest(string configurationToken)
        {
            // Only the tptz prefix is declared, because this request contains no elements from the
            // tt schema namespace.
            return Envelope.WrapRequest(new XElement(
                Schema.GetConfigurationOptions,
                new XAttribute(XNamespace.Xmlns + "tptz", "http://www.onvif.org/ver20/ptz/wsdl"),
                new XElement(Schema.ConfigurationToken, configurationToken)
                ));
        }

        public static PTZConfigurationOptions ParseResponse(XDocument response)
        {
            return PTZConfigurationOptions.Parse(
                response
                .GetBody()
                .RequireElement(Schema.GetConfigurationOptionsResponse)
                .RequireElement(Schema.PTZConfigurationOptions));
        }

        private static class Schema
        {
            public static readonly XName GetConfigurationOptions = XName.Get("GetConfigurationOptions", "http://www.onvif.org/ver20/ptz/wsdl");
            public static readonly XName ConfigurationToken = XName.Get("ConfigurationToken", "http://www.onvif.org/ver20/ptz/wsdl");

            public static readonly XName GetConfigurationOptionsResponse = XName.Get("GetConfigurationOptionsResponse", "http://www.onvif.org/ver20/ptz/wsdl");
            public static readonly XName PTZConfigurationOptions = XName.Get("PTZConfigurationOptions", "http://www.onvif.org/ver20/ptz/wsdl");
        }
    }
}
