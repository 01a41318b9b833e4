/*
 * Builds the SOAP request that creates a media profile with a given name and optional token, and
 * reads the created profile out of the reply. BuildRequest hands its body to Envelope.WrapRequest;
 * ParseResponse walks the body down to Profile and passes it to Profile.Parse.
 */
using System.Xml.Linq;

namespace Dalledor.Onvif.Media.Messages;

internal static class CreateProfileMessage
{
    public static XDocument BuildRequest(string name, string? token = null)
    {
        // Declaring the trt prefix on the body element makes the body and its children serialize
        // with that prefix.
        var body = new XElement(Schema.CreateProfile,
            new XAttribute(XNamespace.Xmlns + "trt", "http://www.onvif.org/ver10/media/wsdl"),
            new XElement(Schema.Name, name));
        // A null token leaves the Token element out entirely, while an empty string still adds an
        // empty one.
        if (token != null)
            body.Add(new XElement(Schema.Token, token));

        return Envelope.WrapRequest(body);
    }

    public static Profile ParseResponse(XDocument response)
    {
        var body = response.GetBody();
        var profile = body
            .RequireElement(Schema.CreateProfileResponse)
            .RequireElement(Schema.Profile);

        return Profile.Parse(profile);
    }

    private static class Schema
    {
        public static readonly XName CreateProfile = XName.Get(@"CreateProfile", @"http://www.onvif.org/ver10/media/wsdl");
        public static readonly XName Name = XName.Get(@"Name", @"http://www.onvif.org/ver10/media/wsdl");
        public static readonly XName Token = XName.Get(@"Token", @"http://www.onvif.org/ver10/media/wsdl");
        public static readonly XName CreateProfileResponse = XName.Get(@"CreateProfileResponse", @"http://www.onvif.org/ver10/media/wsdl");
        public static readonly XName Profile = XName.Get(@"Profile", @"http://www.onvif.org/ver10/media/wsdl");
    }
}
