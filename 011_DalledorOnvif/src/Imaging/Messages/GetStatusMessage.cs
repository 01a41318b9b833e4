/*
 * Builds the status request for one video source and reads the reply into an ImagingStatus20.
 * BuildRequest wraps a GetStatus element that holds the token. ParseResponse passes the Status
 * element found under GetStatusResponse to ImagingStatus20.Parse, which accepts a Status with no
 * focus status inside.
 */
using System.Xml.Linq;

namespace Dalledor.Onvif.Imaging.Messages
{
    internal static class GetStatusMessage
    {
        private static class Schema
        {
            public static XName GetStatus = XName.Get("GetStatus", "http://www.onvif.org/ver20/imaging/wsdl");
            public static XName VideoSourceToken = XName.Get("VideoSourceToken", "http://www.onvif.org/ver20/imaging/wsdl");

            public static XName GetStatusResponse =
                XName.Get("GetStatusResponse", "http://www.onvif.org/ver20/imaging/wsdl");

            public static XName Status = XName.Get("Status", "http://www.onvif.org/ver20/imaging/wsdl");
        }

        public static XDocument BuildRequest(string videoSourceToken)
        {
            return Envelope.WrapRequest(new XElement(Schema.GetStatus,
                new XAttribute(XNamespace.Xmlns + "timg", "http://www.onvif.org/ver20/imaging/wsdl"),
                new XElement(Schema.VideoSourceToken, videoSourceToken)));
        }

        /// <summary>
        /// Only the outer path is fixed here; ImagingStatus20.Parse decides later whether focus
        /// data is present.
        /// </summary>
        public static ImagingStatus20 ParseResponse(XDocument response)
        {
            return ImagingStatus20.Parse(
                Envelope.GetBody(response).RequireElement(Schema.GetStatusResponse)
                    .RequireElement(Schema.Status));
        }
    }
}
