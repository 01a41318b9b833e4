/*
 * Turns a backlight compensation XML element into an object holding its mode and optional level.
 * Parse returns null only for a null element; otherwise it reads the required Mode child through
 * ParseMode and the optional Level child as a nullable float.
 */
using System.Diagnostics.CodeAnalysis;
using System.Xml.Linq;

namespace Dalledor.Onvif.Imaging;

public class BacklightCompensation20
{
    [return: NotNullIfNotNull("element")]
    internal static BacklightCompensation20? Parse(XElement? element)
    {
        if (element == null)
            return null;
        return new BacklightCompensation20(
            ParseMode((string)element.RequireElement(Schema.Mode)),
            (float?)element.Element(Schema.Level));
    }

    /// <summary>
    /// Matching is exact and case-sensitive, so "ON" maps to On while "On" or "on" throws
    /// FormatException carrying the raw text.
    /// </summary>
    private static BacklightCompensationMode ParseMode(string value) =>
        value switch
        {
            "OFF" => BacklightCompensationMode.Off,
            "ON" => BacklightCompensationMode.On,
            _ => throw new FormatException("Unknown backlight compensation mode: " + value),
        };

    public BacklightCompensation20(BacklightCompensationMode mode, float? level)
    {
        Mode = mode;
        Level = level;
    }

    public BacklightCompensationMode Mode { get; set; }
    public float? Level { get; set; }

    private static class Schema
    {
        public static readonly XName Mode = XName.Get(@"Mode", @"http://www.onvif.org/ver10/schema");
        public static readonly XName Level = XName.Get(@"Level", @"http://www.onvif.org/ver10/schema");
    }
}
