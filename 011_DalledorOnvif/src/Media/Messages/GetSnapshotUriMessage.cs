/*
 * Builds a GetSnapshotUri request for one profile token and parses a reply that must contain
 * GetSnapshotUriResponse with a MediaUri child. That element is handed to MediaUri.Parse, the same
 * path the stream URI message takes.
 */
using System.Xml.Linq;

namespace Dalledor.Onvif.Media.Messages;

internal static class GetSnapshotUriMessage
{
    public static XDocument BuildRequest(string profileToken)
    {
        // Only the trt prefix is declared because every element here is in the media namespace.
        return Envelope.WrapRequest(new XElement(Schema.GetSnapshotUri,
            new XAttribute(XNamespace.Xmlns + "trt", "http://www.onvif.org/ver10/media/wsdl"),
            new XElement(Schema.ProfileToken, profileToken)));
    }

    public static MediaUri ParseResponse(XDocument response)
    {
        var body = response.GetBody();
        var snapshotUri = body
            .RequireElement(Schema.GetSnapshotUriResponse)
            .RequireElement(Schema.MediaUri);

        return MediaUri.Parse(snapshotUri);
    }

    private static class Schema
    {
        public static readonly XName GetSnapshotUri = XName.Get(@"GetSnapshotUri", @"http://www.onvif.org/ver10/media/wsdl");
        public static readonly XName GetSnapshotUriResponse = XName.Get(@"GetSnapshotUriResponse", @"http://www.onvif.org/ver10/media/wsdl");
        public static readonly XName MediaUri = XName.Get(@"MediaUri", @"http://www.onvif.org/ver10/media/wsdl");
        public static readonly XName ProfileToken = XName.Get(@"ProfileToken", @"http://www.onvif.org/ver10/media/wsdl");
    }
}
