/*
 * Builds the move options request for one video source and extracts the MoveOptions element from
 * the reply. BuildRequest wraps a GetMoveOptions element that carries the token and passes it to
 * Envelope.WrapRequest. ParseResponse goes from the body through GetMoveOptionsResponse to
 * MoveOptions and lets MoveOptions.Parse build the result.
 */
using System.Xml.Linq;

namespace Dalledor.Onvif.Imaging.Messages
{
    internal static class GetMoveOptionsMessage
    {
        private static class Schema
        {
            public static XName GetMoveOptions = XName.Get("GetMoveOptions", "http://www.onvif.org/ver20/imaging/wsdl");
            public static XName VideoSourceToken = XName.Get("VideoSourceToken", "http://www.onvif.org/ver20/imaging/wsdl");

            public static XName GetMoveOptionsResponse =
                XName.Get("GetMoveOptionsResponse", "http://www.onvif.org/ver20/imaging/wsdl");

            public static XName MoveOptions = XName.Get("MoveOptions", "http://www.onvif.org/ver20/imaging/wsdl");
        }

        public static XDocument BuildRequest(string videoSourceToken)
        {
            // Declaring the timg prefix makes the operation element and its token child serialize
            // under that prefix.
            return Envelope.WrapRequest(new XElement(Schema.GetMoveOptions,
                new XAttribute(XNamespace.Xmlns + "timg", "http://www.onvif.org/ver20/imaging/wsdl"),
                new XElement(Schema.VideoSourceToken, videoSourceToken)));
        }

        public static MoveOptions ParseResponse(XDocument response)
        {
            // The path is fixed: body, then GetMoveOptionsResponse, then MoveOptions, all in the
            // ver20 imaging namespace.
            return MoveOptions.Parse(
                Envelope.GetBody(response).RequireElement(Schema.GetMoveOptionsResponse)
                    .RequireElement(Schema.MoveOptions));
        }
    }
}
