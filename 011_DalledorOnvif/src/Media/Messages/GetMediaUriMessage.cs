/*
 * Builds a GetStreamUri request for a profile, stream type and transport, and parses the MediaUri
 * out of the matching response. BuildRequest turns the two enums into their wire strings through
 * the AsString helpers before wrapping the body with Envelope.WrapRequest. ParseResponse requires
 * GetStreamUriResponse and then MediaUri in the body, and hands that element to MediaUri.Parse.
 */
using System.Xml.Linq;

namespace Dalledor.Onvif.Media.Messages;

internal static class GetMediaUriMessage
{
    public static MediaUri ParseResponse(XDocument response)
    {
        var body = response.GetBody();
        var streamUri = body
            .RequireElement(Schema.GetStreamUriResponse)
            .RequireElement(Schema.MediaUri);

        return MediaUri.Parse(streamUri);
    }

    public static XDocument BuildRequest(string profileToken, StreamType streamType, TransportProtocol transportProtocol)
    {
        // Both trt and tt are declared because the StreamSetup children are in the schema
        // namespace while the operation and ProfileToken are in the media namespace; StreamSetup
        // is written before ProfileToken.
        return Envelope.WrapRequest(new XElement(Schema.GetStreamUri,
            new XAttribute(XNamespace.Xmlns + "trt", "http://www.onvif.org/ver10/media/wsdl"),
            new XAttribute(XNamespace.Xmlns + "tt", "http://www.onvif.org/ver10/schema"),
            new XElement(Schema.StreamSetup,
                new XElement(Schema.Stream, StreamTypeAsString(streamType)),
                new XElement(Schema.Transport, new XElement(Schema.Protocol, TransportProtocolAsString(transportProtocol)))),
            new XElement(Schema.ProfileToken, profileToken)));
    }

    /// <summary>
    /// For example StreamType.RTPUnicast becomes "RTP-Unicast"; an enum value outside the two named
    /// cases throws ArgumentException before any request is built.
    /// </summary>
    private static string StreamTypeAsString(StreamType streamType) => streamType switch
    {
        StreamType.RTPUnicast => "RTP-Unicast",
        StreamType.RTPMulticast => "RTP-Multicast",
        _ => throw new ArgumentException("Unknown stream type.", nameof(streamType)),
    };

    /// <summary>
    /// Each named protocol maps to its upper-case name, and any other value throws
    /// ArgumentException.
    /// </summary>
    private static string TransportProtocolAsString(TransportProtocol transportProtocol) => transportProtocol switch
    {
        TransportProtocol.UDP => "UDP",
        TransportProtocol.TCP => "TCP",
        TransportProtocol.RTSP => "RTSP",
        TransportProtocol.HTTP => "HTTP",
        _ => throw new ArgumentException("Unknown transport protocol.", nameof(transportProtocol)),
    };

    private static class Schema
    {
        public static readonly XName GetStreamUri = XName.Get(@"GetStreamUri", @"http://www.onvif.org/ver10/media/wsdl");
        public static readonly XName StreamSetup = XName.Get(@"StreamSetup", @"http://www.onvif.org/ver10/media/wsdl");
        public static readonly XName Stream = XName.Get(@"Stream", @"http://www.onvif.org/ver10/schema");
        public static readonly XName Transport = XName.Get(@"Transport", @"http://www.onvif.org/ver10/schema");
        public static readonly XName Protocol = XName.Get(@"Protocol", @"http://www.onvif.org/ver10/schema");
        public static readonly XName ProfileToken = XName.Get(@"ProfileToken", @"http://www.onvif.org/ver10/media/wsdl");
        public static readonly XName GetStreamUriResponse = XName.Get(@"GetStreamUriResponse", @"http://www.onvif.org/ver10/media/wsdl");
        public static readonly XName MediaUri = XName.Get(@"MediaUri", @"http://www.onvif.org/ver10/media/wsdl");
    }
}
