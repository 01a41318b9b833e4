/*
 * Builds the SOAP request for GetDiscoveryMode and maps the DiscoveryMode text in the response
 * onto the DiscoveryMode enum, raising MessageFormatException for text that does not match.
 */
using System;
using System.Xml.Linq;

namespace Dalledor.Onvif.Device.Messages;

internal static class GetDiscoveryModeMessage
{
    public static XDocument BuildRequest()
    {
        XElement message = new(Schema.GetDiscoveryMode, new XAttribute(XNamespace.Xmlns + "tds", OnvifNamespaces.Device));
        return Envelope.WrapRequest(message);
    }

    public static DiscoveryMode ParseResponse(XDocument response)
    {
        XElement body = Envelope.GetBody(response);
        XElement getDiscoveryModeResponse = body.RequireElement(Schema.GetDiscoveryModeResponse);
        XElement discoveryMode = getDiscoveryModeResponse.RequireElement(Schema.DiscoveryMode);

        // Enum.TryParse without the ignoreCase argument matches member names case-sensitively, so
        // text that differs from a member name only in case is rejected and reported with the raw
        // element value.
        if (!Enum.TryParse((string)discoveryMode, out DiscoveryMode result))
            throw new MessageFormatException("Unknown discovery mode: " + discoveryMode.Value);

        return result;
    }

    private static class Schema
    {
        public static readonly XName GetDiscoveryMode = XName.Get("GetDiscoveryMode", OnvifNamespaces.Device);
        public static readonly XName GetDiscoveryModeResponse = XName.Get("GetDiscoveryModeResponse", OnvifNamespaces.Device);
        public static readonly XName DiscoveryMode = XName.Get("DiscoveryMode", OnvifNamespaces.Device);
    }
}
