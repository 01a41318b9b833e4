/*
 * Reads three imaging capability flags from attributes of one element: Parse passes null through,
 * otherwise converts each attribute to a bool and keeps the results in read-only properties.
 */
using System.Diagnostics.CodeAnalysis;
using System.Xml.Linq;

namespace Dalledor.Onvif.Imaging;

public class Capabilities
{
    [return: NotNullIfNotNull("element")]
    internal static Capabilities? Parse(XElement? element)
    {
        if (element == null)
            return null;
        // Each attribute goes through RequireAttribute and the explicit bool conversion, which
        // throws FormatException when the text is not a boolean.
        return new Capabilities(
            imageStabilization: (bool)element.RequireAttribute(Schema.ImageStabilization),
            presets: (bool)element.RequireAttribute(Schema.Presets),
            adaptablePreset: (bool)element.RequireAttribute(Schema.AdaptablePreset));
    }

    public Capabilities(
        bool imageStabilization,
        bool presets,
        bool adaptablePreset)
    {
        ImageStabilization = imageStabilization;
        Presets = presets;
        AdaptablePreset = adaptablePreset;
    }

    public bool ImageStabilization { get; }
    public bool Presets { get; }
    public bool AdaptablePreset { get; }

    private static class Schema
    {
        /// <summary>
        /// These names carry no namespace, so they match unprefixed attributes on the element.
        /// </summary>
        public static readonly XName ImageStabilization = XName.Get("ImageStabilization");
        public static readonly XName Presets = XName.Get("Presets");
        public static readonly XName AdaptablePreset = XName.Get("AdaptablePreset");
    }
}
