/*
 * Holds a PTZ configuration read from a device reply. The token, name and use count come from the
 * base entity's ParseBase, and the only PTZ-specific value kept is the node token. Parse turns a
 * null element into null and otherwise reads the NodeToken child through RequireElement.
 */
using System.Diagnostics.CodeAnalysis;
using System.Xml.Linq;

namespace Dalledor.Onvif;

public class PTZConfiguration : ConfigurationEntity
{
    /// <summary>
    /// The attribute tells nullable analysis that a non-null element gives a non-null result,
    /// matching the single early return for null. The new modifier hides the base Parse, so callers
    /// get a PTZConfiguration without a cast.
    /// </summary>
    [return: NotNullIfNotNull(nameof(configuration))]
    internal static new PTZConfiguration? Parse(XElement? configuration)
    {
        if (configuration is null)
        {
            return null;
        }
        ParseBase(configuration, out var token, out var name, out var useCount);
        var nodeTokenElement = configuration.RequireElement(Schema.NodeToken);
        // The explicit string conversion of the element yields its text content.
        return new PTZConfiguration(token, name, useCount, (string)nodeTokenElement);
    }

    public PTZConfiguration(string token, string name, int useCount, string nodeToken) :
        base(token, name, useCount)
    {
        NodeToken = nodeToken;
    }

    public string NodeToken { get; }


    private static class Schema
    {
        public static readonly XName MoveRamp = XName.Get(nameof(MoveRamp));
        public static readonly XName PresetRamp = XName.Get(nameof(PresetRamp));
        public static readonly XName PresetTourRamp = XName.Get(nameof(PresetTourRamp));

        /// <summary>
        /// These names carry the schema namespace, so a lookup matches only elements in that
        /// namespace and not an unqualified element with the same local name.
        /// </summary>
        public static readonly XName NodeToken = XName.Get("NodeToken", "http://www.onvif.org/ver10/schema");
        public static readonly XName DefaultAbsolutePantTiltPositionSpace = XName.Get("DefaultAbsolutePantTiltPositionSpace", "http://www.onvif.org/ver10/schema");
        public static readonly XName DefaultAbsoluteZoomPositionSpace = XName.Get("DefaultAbsoluteZoomPositionSpace", "http://www.onvif.org/ver10/schema");
        public static readonly XName DefaultRelativePanTiltTranslationSpace = XName.Get("DefaultRelativePanTiltTranslationSpace", "http://www.onvif.org/ver10/schema");
        public static readonly XName DefaultRelativeZoomTranslationSpace = XName.Get("DefaultRelativeZoomTranslationSpace", "http://www.onvif.org/ver10/schema");
        public static readonly XName DefaultContinuousPanTiltVelocitySpace = XName.Get("DefaultContinuousPanTiltVelocitySpace", "http://www.onvif.org/ver10/schema");
        public static readonly XName DefaultContinuousZoomVelocitySpace = XName.Get("DefaultContinuousZoomVelocitySpace", "http://www.onvif.org/ver10/schema");
        public static readonly XName DefaultPTZSpeed = XName.Get("DefaultPTZSpeed", "http://www.onvif.org/ver10/schema");
        public static readonly XName DefaultPTZTimeout = XName.Get("DefaultPTZTimeout", "http://www.onvif.org/ver10/schema");
        public static readonly XName PanTiltLimits = XName.Get("PanTiltLimits", "http://www.onvif.org/ver10/schema");
        public static readonly XName ZoomLimits = XName.Get("ZoomLimits", "http://www.onvif.org/ver10/schema");
        public static readonly XName Extension = XName.Get("Extension", "http://www.onvif.org/ver10/schema");
        public static readonly XName PTControlDirection = XName.Get("PTControlDirection", "http://www.onvif.org/ver10/schema");
    }
}
