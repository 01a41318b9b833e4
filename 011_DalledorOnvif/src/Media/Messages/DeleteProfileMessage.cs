/*
 * Builds a request that deletes the media profile with a given token and checks that the reply
 * contains DeleteProfileResponse.
 */
using System.Xml.Linq;

namespace Dalledor.Onvif.Media.Messages;

internal static class DeleteProfileMessage
{
    public static XDocument BuildRequest(string profileToken)
    {
        return Envelope.WrapRequest(new XElement(Schema.DeleteProfile,
            new XAttribute(XNamespace.Xmlns + "trt", "http://www.onvif.org/ver10/media/wsdl"),
            new XElement(Schema.ProfileToken, profileToken)));
    }

    /// <summary>
    /// Returns nothing; its only work is the RequireElement check for the response element, and no
    /// value is read from it.
    /// </summary>
    public static void ParseResponse(XDocument response)
    {
        var body = response.GetBody();
        body.RequireElement(Schema.DeleteProfileResponse);
    }

    private static class Schema
    {
        public static XName DeleteProfile = XName.Get(@"DeleteProfile", @"http://www.onvif.org/ver10/media/wsdl");
        public static XName ProfileToken = XName.Get(@"ProfileToken", @"http://www.onvif.org/ver10/media/wsdl");
        public static XName DeleteProfileResponse = XName.Get(@"DeleteProfileResponse", @"http://www.onvif.org/ver10/media/wsdl");
    }
}
