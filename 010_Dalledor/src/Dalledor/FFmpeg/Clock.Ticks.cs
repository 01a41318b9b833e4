using FFmpeg;

namespace Dalledor.FFmpeg;

// The clock's time source: FFmpeg's monotonic clock (av_gettime_relative, microseconds), in
// TimeSpan ticks.
public partial class Clock
{
    private static unsafe long GetTicks() => lib.avutil.av_gettime_relative() * 10;
}
