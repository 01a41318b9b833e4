/*
 * Converts text timestamps of the form "yyyy-MM-dd HH:mm:ss", with an optional Z or numeric
 * offset, into UTC DateTime values. It also converts DateTime values to and from the HTTP GMT date
 * format. ParseISO8601 locates the offset sign with TryGetTimeZoneOffset, reads the offset with
 * ExtractTimeZoneOffset and strips it with CutTimeZoneOffset. It then parses the remaining local
 * part exactly and subtracts the offset to reach UTC.
 */
using System;
using System.Globalization;

namespace Dalledor.Http.Content
{
    public static class DateTimeExtensions
    {
        /// <summary>
        /// The escaped letters emit a literal "GMT"; with the invariant culture, ddd and MMM give
        /// English abbreviations.
        /// </summary>
        private const string HttpDateTimeFormat = "ddd, dd MMM yyyy HH:mm:ss \\G\\M\\T";

        /// <summary>
        /// Finds the last '+', or else the last '-' that comes after the first ':', so the '-'
        /// separators of the date part are not taken as an offset sign.
        /// </summary>
        private static bool TryGetTimeZoneOffset(string dateTime, out int offset, out int sign)
        {
            // A '+' is accepted wherever it appears; only a '-' needs the position test against
            // the first ':'.
            var offsetStart = dateTime.LastIndexOf("+", StringComparison.Ordinal);
            if (offsetStart < 0)
            {
                offsetStart = dateTime.LastIndexOf("-", StringComparison.Ordinal);
                if (offsetStart < 0 || offsetStart < dateTime.IndexOf(':'))
                {
                    // On failure the out values are placeholders that callers ignore.
                    offset = dateTime.Length;
                    sign = 0;

                    return false;
                }
                sign = -1;
            }
            else
            {
                sign = 1;
            }
            offset = offsetStart;

            return true;
        }

        private static TimeSpan ExtractTimeZoneOffset(string dateTime)
        {
            int offsetStart, sign;
            if (!TryGetTimeZoneOffset(dateTime, out offsetStart, out sign))
                return default(TimeSpan);

            // IndexOf returns -1 when no ':' follows the sign, which is below offsetStart, so that
            // case selects the compact form.
            var offsetStop = dateTime.IndexOf(':', offsetStart + 1);
            if (offsetStop < offsetStart)
            {
                var offset = dateTime.Substring(offsetStart + 1).Trim();

                // Compact form: 1–2 digits are hours and 3–4 digits are hours followed by two
                // minute digits. For example, "+0530" splits into "05" and "30" and gives 330
                // minutes, and "-7" gives minus 7 hours.
                switch (offset.Length)
                {
                    case 1:
                    case 2:
                        int hours;
                        if (!int.TryParse(offset, NumberStyles.Integer, CultureInfo.InvariantCulture, out hours) ||
                            hours >= 24)
                        {
                            // An out-of-range or unparsable offset falls back to zero rather than
                            // throwing, so the time is read as UTC.
                            return default(TimeSpan);
                        }

                        return TimeSpan.FromHours(hours*sign);
                    case 3:
                    case 4:
                        var hoursStr = offset.Substring(0, offset.Length - 2);
                        var minutesStr = offset.Substring(offset.Length - 2);

                        int hoursInt;
                        if (!int.TryParse(hoursStr, NumberStyles.Integer, CultureInfo.InvariantCulture, out hoursInt) ||
                            hoursInt >= 24)
                        {
                            return default(TimeSpan);
                        }

                        int minutes;
                        if (!int.TryParse(minutesStr, NumberStyles.Integer, CultureInfo.InvariantCulture, out minutes) ||
                            minutes >= 60)
                        {
                            return default(TimeSpan);
                        }

                        // For example, "-0830" gives -1 × (8×60 + 30) = -510 minutes.
                        return TimeSpan.FromMinutes(sign*(hoursInt*60 + minutes));

                    default:
                        return default(TimeSpan);
                }
            }
            else
            {
                // Colon form: "+05:30" yields hours "05" and minutes "30"; only the hours part is
                // trimmed.
                var hoursStr = dateTime.Substring(offsetStart + 1, offsetStop - offsetStart - 1).Trim();
                var minutesStr = dateTime.Substring(offsetStop + 1);

                // Each part must be 1–2 characters long; any other length gives a zero offset.
                if (hoursStr.Length < 1 || hoursStr.Length > 2)
                    return default(TimeSpan);

                if (minutesStr.Length < 1 || minutesStr.Length > 2)
                    return default(TimeSpan);

                int hours;
                if (!int.TryParse(hoursStr, NumberStyles.Integer, CultureInfo.InvariantCulture, out hours) || hours >= 24)
                    return default(TimeSpan);

                int minutes;
                if (!int.TryParse(minutesStr, NumberStyles.Integer, CultureInfo.InvariantCulture, out minutes) || minutes >= 60)
                    return default(TimeSpan);

                return TimeSpan.FromMinutes(sign*(hours*60 + minutes));
            }
        }
        private static string CutTimeZoneOffset(string dateTime)
        {
            int offsetStart, sign;
            if (!TryGetTimeZoneOffset(dateTime, out offsetStart, out sign))
            {
                // With no offset, a trailing "Z" is dropped, so "10:00:00Z" becomes "10:00:00".
                if (!dateTime.EndsWith("Z"))
                    return dateTime;
                return dateTime.Substring(0, dateTime.Length - 1);
            }

            // A "Z" directly before the sign is dropped along with the offset.
            if (offsetStart > 0 && dateTime[offsetStart - 1] == 'Z')
                offsetStart--;

            // Trim removes a space before the offset, so "10:00:00 +02" leaves "10:00:00".
            return dateTime.Substring(0, offsetStart).Trim();
        }

        public static DateTime ParseISO8601(string dateTime)
        {
            Verify.Argument.IsNeitherNullNorWhitespace(dateTime, nameof(dateTime));

            var offset = ExtractTimeZoneOffset(dateTime);
            // Any other shape, such as a 'T' separator or fractional seconds, makes ParseExact
            // throw FormatException. With no zone marker left in the text, AdjustToUniversal
            // changes nothing.
            var date = DateTime.ParseExact(CutTimeZoneOffset(dateTime), "yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal);
            // Subtracting the offset converts to UTC. For example, 10:00:00+02:00 parses as 10:00
            // and becomes 08:00 UTC.
            return new DateTime(date.Ticks - offset.Ticks, DateTimeKind.Utc);
        }

        public static string ToHttpFormat(this DateTime dateTime)
        {
            // Local values are converted first; Unspecified values are written unchanged, as if
            // they were already UTC.
            if (dateTime.Kind == DateTimeKind.Local)
                dateTime = dateTime.ToUniversalTime();
            return dateTime.ToString(HttpDateTimeFormat, CultureInfo.InvariantCulture);
        }
        public static bool TryParseHttpFormat(string dateTimeString, out DateTime dateTime)
        {
            if (string.IsNullOrWhiteSpace(dateTimeString))
            {
                // Null or whitespace input gives false and DateTime's default value instead of
                // attempting a parse.
                dateTime = default(DateTime);
                return false;
            }

            // NOTE: HTTP timestamps are always in GMT.
            if (!DateTime.TryParseExact(dateTimeString, HttpDateTimeFormat, CultureInfo.InvariantCulture, DateTimeStyles.None, out dateTime))
                return false;
            // DateTimeStyles.None yields an Unspecified kind, so the same ticks are re-tagged as
            // Utc.
            dateTime = new DateTime(dateTime.Ticks, DateTimeKind.Utc);
            return true;
        }
    }
}
