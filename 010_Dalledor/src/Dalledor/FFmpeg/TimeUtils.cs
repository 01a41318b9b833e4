/*
 * Converts Unix-epoch microseconds to local time. Each microsecond is 10 ticks, so 1,000,000
 * becomes 10,000,000 ticks, one second after the epoch.
 */
using System;
using System.Runtime.CompilerServices;

namespace Dalledor.FFmpeg;

internal static class TimeUtils
{
    private static readonly DateTimeOffset UnixEraStart = new(1970, 1, 1, 0, 0, 0, TimeSpan.Zero);

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static DateTimeOffset FromUnixMicroseconds(long timestamp)
    {
        return UnixEraStart.AddTicks(timestamp * 10).ToLocalTime();
    }
}
