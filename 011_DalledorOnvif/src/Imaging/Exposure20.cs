/*
 * Maps an exposure settings element onto a mutable object with a required mode plus an optional
 * priority, metering window, limits and manual values for exposure time, gain and iris. Parse
 * fetches every child element first, then converts each one inside the constructor call. The two
 * enum fields go through the exact-match helpers, the window goes through Parsers.ParseRectangleF,
 * and the rest go through nullable float casts. A null element gives null, and any absent child
 * leaves its property null.
 */
using System.Diagnostics.CodeAnalysis;
using System.Xml.Linq;

namespace Dalledor.Onvif.Imaging;

public class Exposure20
{
    [return: NotNullIfNotNull("element")]
    internal static Exposure20? Parse(XElement? element)
    {
        if (element == null)
            return null;
        // Only Mode is fetched with RequireElement; every other child may be missing, in which
        // case Element returns null.
        var mode = element.RequireElement(Schema.Mode);
        var priority = element.Element(Schema.Priority);
        var window = element.Element(Schema.Window);
        var minExposureTime = element.Element(Schema.MinExposureTime);
        var maxExposureTime = element.Element(Schema.MaxExposureTime);
        var minGain = element.Element(Schema.MinGain);
        var maxGain = element.Element(Schema.MaxGain);
        var minIris = element.Element(Schema.MinIris);
        var maxIris = element.Element(Schema.MaxIris);
        var exposureTime = element.Element(Schema.ExposureTime);
        var gain = element.Element(Schema.Gain);
        var iris = element.Element(Schema.Iris);

        // An absent element cast to float? yields null, while present text that is not a number
        // throws FormatException; for example <Gain>12.5</Gain> becomes 12.5f and a missing Gain
        // stays null.
        return new Exposure20(
            ParseExposureMode((string?)mode),
            priority == null ? null : ParseExposurePriority((string?)priority),
            window == null ? null : Parsers.ParseRectangleF(window),
            (float?)minExposureTime,
            (float?)maxExposureTime,
            (float?)minGain,
            (float?)maxGain,
            (float?)minIris,
            (float?)maxIris,
            (float?)exposureTime,
            (float?)gain,
            (float?)iris);
    }

    /// <summary>
    /// Case-sensitive: "AUTO" gives Auto and "MANUAL" gives Manual, while "Auto" or an empty Mode
    /// throws FormatException naming the text.
    /// </summary>
    private static ExposureMode ParseExposureMode(string? value) =>
        value switch
        {
            "AUTO" => ExposureMode.Auto,
            "MANUAL" => ExposureMode.Manual,
            _ => throw new FormatException("Unknown exposure mode: " + value),
        };

    /// <summary>
    /// These strings are mixed case, unlike the mode strings, so "LowNoise" matches but "LOWNOISE"
    /// throws; it is only called when a Priority element exists.
    /// </summary>
    private static ExposurePriority ParseExposurePriority(string? value) =>
        value switch
        {
            "LowNoise" => ExposurePriority.LowNoise,
            "FrameRate" => ExposurePriority.FrameRate,
            _ => throw new FormatException("Unknown exposure priority: " + value),
        };

    /// <summary>
    /// Values are stored as given, with no check that a minimum stays below its maximum.
    /// </summary>
    public Exposure20(
        ExposureMode mode,
        ExposurePriority? priority,
        Dalledor.Primitives.RectangleF? window,
        float? minExposureTime,
        float? maxExposureTime,
        float? minGain,
        float? maxGain,
        float? minIris,
        float? maxIris,
        float? exposureTime,
        float? gain,
        float? iris)
    {
        Mode = mode;
        Priority = priority;
        Window = window;
        MinExposureTime = minExposureTime;
        MaxExposureTime = maxExposureTime;
        MinGain = minGain;
        MaxGain = maxGain;
        MinIris = minIris;
        MaxIris = maxIris;
        ExposureTime = exposureTime;
        Gain = gain;
        Iris = iris;
    }

    public ExposureMode Mode { get; set; }
    public ExposurePriority? Priority { get; set; }
    public Dalledor.Primitives.RectangleF? Window { get; set; }
    public float? MinExposureTime { get; set; }
    public float? MaxExposureTime { get; set; }
    public float? MinGain { get; set; }
    public float? MaxGain { get; set; }
    public float? MinIris { get; set; }
    public float? MaxIris { get; set; }
    public float? ExposureTime { get; set; }
    public float? Gain { get; set; }
    public float? Iris { get; set; }

    /// <summary>
    /// Every name uses the ONVIF schema namespace, so a child in any other namespace is not found
    /// and counts as absent.
    /// </summary>
    private static class Schema
    {
        public static XName Mode = XName.Get("Mode", "http://www.onvif.org/ver10/schema");
        public static XName Priority = XName.Get("Priority", "http://www.onvif.org/ver10/schema");
        public static XName Window = XName.Get("Window", "http://www.onvif.org/ver10/schema");
        public static XName MinExposureTime = XName.Get("MinExposureTime", "http://www.onvif.org/ver10/schema");
        public static XName MaxExposureTime = XName.Get("MaxExposureTime", "http://www.onvif.org/ver10/schema");
        public static XName MinGain = XName.Get("MinGain", "http://www.onvif.org/ver10/schema");
        public static XName MaxGain = XName.Get("MaxGain", "http://www.onvif.org/ver10/schema");
        public static XName MinIris = XName.Get("MinIris", "http://www.onvif.org/ver10/schema");
        public static XName MaxIris = XName.Get("MaxIris", "http://www.onvif.org/ver10/schema");
        public static XName ExposureTime = XName.Get("ExposureTime", "http://www.onvif.org/ver10/schema");
        public static XName Gain = XName.Get("Gain", "http://www.onvif.org/ver10/schema");
        public static XName Iris = XName.Get("Iris", "http://www.onvif.org/ver10/schema");
    }
}
