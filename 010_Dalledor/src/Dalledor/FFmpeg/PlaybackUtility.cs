/*
 * Converts timestamps in a stream time base into TimeSpan ticks of 100 ns by rescaling with
 * numerator × 10,000,000 over denominator. long.MinValue, the FFmpeg no-timestamp marker, yields
 * Library.NoPresentationTimeSpanValue.
 */
using System;

namespace Dalledor.FFmpeg
{
    internal static class PlaybackUtility
    {
        public static unsafe TimeSpan GetPresentationTimestamp(Frame frame)
        {
            var f = frame.RequiredPointer();
            // Prefers best_effort_timestamp and falls back to pts when it is missing.
            long timestamp = f->best_effort_timestamp;
            if (timestamp == long.MinValue)
            {
                timestamp = f->pts;
                if (timestamp == long.MinValue)
                    return Library.NoPresentationTimeSpanValue;
            }
            var timeBase = f->time_base;
            // Example: timestamp 90000 in time base 1/90000 rescales to 90000 × 10,000,000 / 90000
            // = 10,000,000 ticks, one second.
            return new TimeSpan(Mathematics.Rescale(timestamp, timeBase.num * 10_000_000L, timeBase.den));
        }

        public static TimeSpan GetPresentationTimestamp(long pts, Rational timeBase)
        {
            if (pts == long.MinValue)
                return Library.NoPresentationTimeSpanValue;
            return new TimeSpan(Mathematics.Rescale(pts, timeBase.Numerator * 10_000_000L, timeBase.Denominator));
        }
    }
}
