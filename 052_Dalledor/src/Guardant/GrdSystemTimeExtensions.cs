/*
 * Converts a GrdSystemTime to a DateTime, or to a TimeSpan built from its day and smaller fields.
 */
using System;

namespace Guardant
{
    internal static class GrdSystemTimeExtensions
    {
        public static DateTime ToDateTime(this GrdSystemTime time, DateTimeKind kind = DateTimeKind.Unspecified) =>
            new DateTime(time.wYear, time.wMonth, time.wDay, time.wHour, time.wMinute, time.wSecond, time.wMilliseconds, kind);

        /// <summary>
        /// Year and month are ignored: wDay=2, wHour=3 gives 2 days 3 hours.
        /// </summary>
        public static TimeSpan ToTimeSpan(this GrdSystemTime time) =>
            new TimeSpan(time.wDay, time.wHour, time.wMinute, time.wSecond, time.wMilliseconds);
    }
}
