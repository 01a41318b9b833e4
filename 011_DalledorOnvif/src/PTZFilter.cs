/*
 * Records two flags from a PTZ filter element, Status and Position. Parse maps a null element to
 * null and otherwise reads both children through RequireElement.
 */
using System.Diagnostics.CodeAnalysis;
using System.Xml.Linq;

namespace Dalledor.Onvif;

public class PTZFilter
{
    [return: NotNullIfNotNull(nameof(filter))]
    internal static PTZFilter? Parse(XElement? filter)
    {
        if (filter is null)
        {
            return null;
        }
        var statusElement = filter.RequireElement(Schema.Status);
        var positionElement = filter.RequireElement(Schema.Position);
        // The explicit bool conversion of XElement accepts XML boolean text such as true, false, 1
        // or 0, and throws FormatException on any other text.
        return new PTZFilter((bool)statusElement, (bool)positionElement);
    }

    public PTZFilter(bool status, bool position)
    {
        Status = status;
        Position = position;
    }

    public bool Status { get; }
    public bool Position { get; }


    private static class Schema
    {
        public static readonly XName Status = XName.Get(nameof(Status), "http://www.onvif.org/ver10/schema");
        public static readonly XName Position = XName.Get(nameof(Position), "http://www.onvif.org/ver10/schema");
    }
}
