/*
 * Reads a rotation setting made of a mode, looked up with RequireElement, and an optional degree.
 */
using System.Xml.Linq;

namespace Dalledor.Onvif;

public class Rotate
{
    internal static Rotate? Parse(XElement? rotate)
    {
        if (rotate is null)
        {
            return null;
        }
        var modeElement = rotate.RequireElement(Schema.Mode);
        var degreeElement = rotate.Element(Schema.Degree);
        // With ignoreCase set to true, the mode text matches in any letter case. Text that does
        // not parse raises MessageFormatException rather than falling back to a default mode.
        if (!Enum.TryParse<RotateMode>((string)modeElement, true, out var mode))
        {
            throw new MessageFormatException($"Unknown rotate mode: {(string)modeElement}");
        }
        // The int? conversion of XElement yields null when Degree is absent and throws
        // FormatException on text that is not an integer.
        return new Rotate(mode, (int?)degreeElement);
    }

    public Rotate(RotateMode mode, int? degree)
    {
        Mode = mode;
        Degree = degree;
    }

    public RotateMode Mode { get; }
    public int? Degree { get; }


    private static class Schema
    {
        public static readonly XName Mode = XName.Get(nameof(Mode), "http://www.onvif.org/ver10/schema");
        public static readonly XName Degree = XName.Get(nameof(Degree), "http://www.onvif.org/ver10/schema");
    }
}
