/*
 * Turns one media profile XML element into an immutable Profile object. Parse reads the token and
 * fixed attributes and the Name element from the profile itself. It hands each configuration child
 * element to that configuration type's own Parse. The audio output and audio decoder
 * configurations are looked up under the Extension child instead of on the profile. The nested
 * Schema class holds the XNames these lookups use, and ToString shows the profile by its name.
 */
using System.Xml.Linq;

namespace Dalledor.Onvif;

/// <summary>
/// A media profile as GetProfiles and CreateProfile return it: its token, name, and the
/// configurations bound to it (each null when the device binds none).
/// </summary>
public class Profile
{
    /// <summary>
    /// Casting an absent attribute or element to string yields null rather than throwing, so a
    /// profile element without a token or Name gives a Profile whose Token or Name is null.
    /// </summary>
    internal static Profile Parse(XElement profile)
    {
        // When the profile has no Extension child, the null-conditional access passes null to both
        // audio parsers instead of throwing.
        var extension = profile.Element(Schema.Extension);
        // Arguments are positional and must follow the constructor's order; the compiler catches
        // swapped configuration types, but token and name are both strings, so exchanging those
        // two would compile and silently mix them up.
        return new Profile(
            (string)profile.Attribute(Schema.Token),
            (string)profile.Element(Schema.Name),
            Parsers.ParseBoolNoThrow((string)profile.Attribute(Schema.Fixed)),
            VideoSourceConfiguration.Parse(profile.Element(Schema.VideoSourceConfiguration)),
            AudioSourceConfiguration.Parse(profile.Element(Schema.AudioSourceConfiguration)),
            VideoEncoderConfiguration.Parse(profile.Element(Schema.VideoEncoderConfiguration)),
            AudioEncoderConfiguration.Parse(profile.Element(Schema.AudioEncoderConfiguration)),
            VideoAnalyticsConfiguration.Parse(profile.Element(Schema.VideoAnalyticsConfiguration)),
            PTZConfiguration.Parse(profile.Element(Schema.PTZConfiguration)),
            MetadataConfiguration.Parse(profile.Element(Schema.MetadataConfiguration)),
            AudioOutputConfiguration.Parse(extension?.Element(Schema.AudioOutputConfiguration)),
            AudioDecoderConfiguration.Parse(extension?.Element(Schema.AudioDecoderConfiguration)));
    }

    public Profile(string token, string name, bool @fixed,
        VideoSourceConfiguration videoSource, AudioSourceConfiguration audioSource,
        VideoEncoderConfiguration videoEncoder, AudioEncoderConfiguration audioEncoder,
        VideoAnalyticsConfiguration videoAnalytics, PTZConfiguration ptz, MetadataConfiguration metadata,
        AudioOutputConfiguration audioOutput, AudioDecoderConfiguration audioDecoder)
    {
        Token = token;
        Name = name;
        Fixed = @fixed;
        VideoSourceConfiguration = videoSource;
        AudioSourceConfiguration = audioSource;
        VideoEncoderConfiguration = videoEncoder;
        AudioEncoderConfiguration = audioEncoder;
        VideoAnalyticsConfiguration = videoAnalytics;
        PTZConfiguration = ptz;
        MetadataConfiguration = metadata;
        AudioOutputConfiguration = audioOutput;
        AudioDecoderConfiguration = audioDecoder;
    }

    /// <summary>
    /// All properties are get-only, so none of these references can be replaced after construction.
    /// </summary>
    public string Token { get; }
    public string Name { get; }
    public bool Fixed { get; }
    public VideoSourceConfiguration VideoSourceConfiguration { get; }
    public AudioSourceConfiguration AudioSourceConfiguration { get; }
    public VideoEncoderConfiguration VideoEncoderConfiguration { get; }
    public AudioEncoderConfiguration AudioEncoderConfiguration { get; }
    public VideoAnalyticsConfiguration VideoAnalyticsConfiguration { get; }
    public PTZConfiguration PTZConfiguration { get; }
    public MetadataConfiguration MetadataConfiguration { get; }
    public AudioOutputConfiguration AudioOutputConfiguration { get; }
    public AudioDecoderConfiguration AudioDecoderConfiguration { get; }

    /// <summary>
    /// Returns Name unchanged, so a profile parsed without a Name element prints as null.
    /// </summary>
    public override string ToString() => Name;

    /// <summary>
    /// The names are built once as static readonly fields and reused by every Parse call.
    /// </summary>
    private static class Schema
    {
        /// <summary>
        /// Token and Fixed are created without a namespace because unprefixed XML attributes belong
        /// to no namespace, unlike the elements below, which live in the ONVIF schema namespace.
        /// </summary>
        public static readonly XName Token = XName.Get("token");
        public static readonly XName Fixed = XName.Get("fixed");
        public static readonly XName Name = XName.Get("Name", XmlNames.OnvifSchemaNamespace);
        public static readonly XName VideoSourceConfiguration = XName.Get("VideoSourceConfiguration", XmlNames.OnvifSchemaNamespace);
        public static readonly XName AudioSourceConfiguration = XName.Get("AudioSourceConfiguration", XmlNames.OnvifSchemaNamespace);
        public static readonly XName VideoEncoderConfiguration = XName.Get("VideoEncoderConfiguration", XmlNames.OnvifSchemaNamespace);
        public static readonly XName AudioEncoderConfiguration = XName.Get("AudioEncoderConfiguration", XmlNames.OnvifSchemaNamespace);
        public static readonly XName VideoAnalyticsConfiguration = XName.Get("VideoAnalyticsConfiguration", XmlNames.OnvifSchemaNamespace);
        public static readonly XName PTZConfiguration = XName.Get("PTZConfiguration", XmlNames.OnvifSchemaNamespace);
        public static readonly XName MetadataConfiguration = XName.Get("MetadataConfiguration", XmlNames.OnvifSchemaNamespace);
        /// <summary>
        /// Extension is the child that wraps AudioOutputConfiguration and
        /// AudioDecoderConfiguration, which Parse looks up only inside it.
        /// </summary>
        public static readonly XName Extension = XName.Get("Extension", XmlNames.OnvifSchemaNamespace);
        public static readonly XName AudioOutputConfiguration = XName.Get("AudioOutputConfiguration", XmlNames.OnvifSchemaNamespace);
        public static readonly XName AudioDecoderConfiguration = XName.Get("AudioDecoderConfiguration", XmlNames.OnvifSchemaNamespace);
    }
}
