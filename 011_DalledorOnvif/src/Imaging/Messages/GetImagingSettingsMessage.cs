/*
 * Builds the request for one video source's imaging settings and turns the reply into an
 * ImagingSettings20. BuildRequest puts the source token inside a GetImagingSettings element and
 * hands that element to Envelope.WrapRequest. ParseResponse walks from the body through the
 * response element to ImagingSettings, then delegates to ImagingSettings20.Parse.
 */
using System.Xml.Linq;

namespace Dalledor.Onvif.Imaging.Messages
{
    internal static class GetImagingSettingsMessage
    {
        private static class Schema
        {
            public static XName GetImagingSettings =
                XName.Get("GetImagingSettings", "http://www.onvif.org/ver20/imaging/wsdl");

            public static XName VideoSourceToken =
                XName.Get("VideoSourceToken", "http://www.onvif.org/ver20/imaging/wsdl");

            public static XName GetImagingSettingsResponse =
                XName.Get("GetImagingSettingsResponse", "http://www.onvif.org/ver20/imaging/wsdl");

            public static XName ImagingSettings =
                XName.Get("ImagingSettings", "http://www.onvif.org/ver20/imaging/wsdl");
        }

        public static XDocument BuildRequest(string videoSourceToken)
        {
            // The xmlns attributes bind the tt and timg prefixes to the two namespaces, so the
            // serialized request uses those prefixes instead of generated ones.
            return Envelope.WrapRequest(new XElement(Schema.GetImagingSettings,
                new XAttribute(XNamespace.Xmlns + "tt", "http://www.onvif.org/ver10/schema"),
                new XAttribute(XNamespace.Xmlns + "timg", "http://www.onvif.org/ver20/imaging/wsdl"),
                new XElement(Schema.VideoSourceToken, videoSourceToken)));
        }

        public static ImagingSettings20 ParseResponse(XDocument response)
        {
            // The response element and ImagingSettings are in the ver20 imaging namespace, while
            // the children of the settings are matched with ver10 schema names inside
            // ImagingSettings20.
            return ImagingSettings20.Parse(
                Envelope.GetBody(response).RequireElement(Schema.GetImagingSettingsResponse)
                    .RequireElement(Schema.ImagingSettings));
        }
    }
}
