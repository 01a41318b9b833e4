/*
 * Builds the list of supported defogging modes and an optional Level flag from an options element.
 * Parse maps each Mode child through ParseMode in document order and hands a null input straight
 * back as null.
 */
using System.Diagnostics.CodeAnalysis;
using System.Xml.Linq;

namespace Dalledor.Onvif.Imaging;

public class DefoggingOptions
{
    [return: NotNullIfNotNull("element")]
    internal static DefoggingOptions? Parse(XElement? element)
    {
        if (element == null)
            return null;
        // No Mode children give an empty list rather than null, and a repeated mode stays as a
        // repeated entry.
        var modes = new List<DefoggingMode>();
        foreach (var item in element.Elements(Schema.Mode))
            modes.Add(ParseMode((string?)item));

        // Level is read as a nullable bool, so an absent element yields null while text that is
        // not a boolean throws FormatException.
        return new DefoggingOptions(
            modes,
            (bool?)element.Element(Schema.Level));
    }

    private static DefoggingMode ParseMode(string? value) =>
        value switch
        {
            "OFF" => DefoggingMode.Off,
            "ON" => DefoggingMode.On,
            "AUTO" => DefoggingMode.Auto,
            _ => throw new FormatException("Unknown defogging mode: " + value),
        };

    public DefoggingOptions(List<DefoggingMode> modes, bool? level)
    {
        Modes = modes;
        Level = level;
    }

    public List<DefoggingMode> Modes { get; set; }
    public bool? Level { get; set; }

    private static class Schema
    {
        public static readonly XName Mode = XName.Get(@"Mode", @"http://www.onvif.org/ver10/schema");
        public static readonly XName Level = XName.Get(@"Level", @"http://www.onvif.org/ver10/schema");
    }
}
