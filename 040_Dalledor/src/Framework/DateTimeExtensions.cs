using System;
using System.Globalization;

namespace Dalledor.Framework;

/// <summary>
/// Formats dates in the ISO 8601 form, independent of the user's culture.
/// </summary>
public static class DateTimeExtensions
{
    public static string FormatISO8601(this DateTime value)
    {
        return value.ToString("yyyy-MM-ddTHH:mm:ss.fff", CultureInfo.InvariantCulture);
    }

    public static string FormatISO8601(this DateTimeOffset value)
    {
        return value.ToString("yyyy-MM-ddTHH:mm:ss.fffzzz", CultureInfo.InvariantCulture);
    }
}
