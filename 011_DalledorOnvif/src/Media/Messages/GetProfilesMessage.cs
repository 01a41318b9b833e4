/*
 * Builds the parameterless GetProfiles request and turns each Profiles element in the reply into a
 * Profile, keeping only profiles whose token is non-empty and appears once.
 */
using System.Xml.Linq;

namespace Dalledor.Onvif.Media.Messages;

internal static class GetProfilesMessage
{
    public static XDocument BuildRequest()
    {
        return Envelope.WrapRequest(
            new XElement(Schema.GetProfiles,
                new XAttribute(XNamespace.Xmlns + "trt", "http://www.onvif.org/ver10/media/wsdl")));
    }

    public static IReadOnlyList<Profile> ParseResponse(XDocument response)
    {
        var body = response.GetBody();
        var getProfilesResponse = body.RequireElement(Schema.GetProfilesResponse);
        var result = new List<Profile>();
        // Holds every token seen so far, including tokens whose profile was later removed.
        var duplicates = new HashSet<string>();
        foreach (var profile in getProfilesResponse.Elements(Schema.Profiles))
        {
            var parsed = Profile.Parse(profile);
            // Empty tokens are skipped before the duplicate check, so they never enter the set.
            if (string.IsNullOrEmpty(parsed.Token))
                continue;
            if (duplicates.Add(parsed.Token))
            {
                result.Add(parsed);
                continue;
            }

            // A second occurrence of a token removes the first one from the result, and a third
            // finds nothing left to remove, so for tokens A, B, A the result holds only B.
            for (var i = 0; i < result.Count; i++)
            {
                if (result[i].Token != parsed.Token)
                    continue;

                result.RemoveAt(i);
                break;
            }
        }
        return result;
    }

    private static class Schema
    {
        public static readonly XName GetProfiles = XName.Get(@"GetProfiles", @"http://www.onvif.org/ver10/media/wsdl");
        public static readonly XName GetProfilesResponse = XName.Get(@"GetProfilesResponse", @"http://www.onvif.org/ver10/media/wsdl");
        public static readonly XName Profiles = XName.Get(@"Profiles", @"http://www.onvif.org/ver10/media/wsdl");
    }
}
