/*
 * Managed copy of a producer reference time, a wall-clock value plus flags, read from or written
 * back to the native struct. AsDateTimeOffset turns the wall clock, counted in microseconds from
 * the Unix epoch, into a UTC DateTimeOffset.
 */
using FFmpeg;
using System.Runtime.CompilerServices;

namespace Dalledor.FFmpeg;

public readonly record struct ProducerReferenceTime(long WallClock, int Flags = 0)
{
    internal unsafe ProducerReferenceTime(AVProducerReferenceTime* ptr) : this(ptr->wallclock, ptr->flags)
    {
    }

    /// <inheritdoc cref="AVProducerReferenceTime.wallclock"/>
    public long WallClock { get; init; } = WallClock;

    /// <inheritdoc cref="AVProducerReferenceTime.flags"/>
    public int Flags { get; init; } = Flags;

    internal AVProducerReferenceTime ToNative() => new()
    {
        wallclock = WallClock,
        flags = Flags
    };

    /// <summary>
    /// A tick is 100 ns, so microseconds times 10 gives ticks, added to the tick count of the epoch
    /// day; a WallClock of 1,500,000 lands 1.5 seconds after epoch midnight UTC.
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public DateTimeOffset AsDateTimeOffset()
        => new(DaysTo1970 * TimeSpan.TicksPerDay + (WallClock * 10), TimeSpan.Zero);

    private const int DaysPerYear = 365;
    private const int DaysPer4Years = DaysPerYear * 4 + 1;
    private const int DaysPer100Years = DaysPer4Years * 25 - 1;
    private const int DaysPer400Years = DaysPer100Years * 4 + 1;
    private const int DaysTo1899 = DaysPer400Years * 4 + DaysPer100Years * 3 - 367;
    /// <summary>
    /// Evaluates to 719162 days: 4 × 146097 + 3 × 36524 + 17 × 1461 + 365, the day count from
    /// DateTime's day zero to the Unix epoch.
    /// </summary>
    private const int DaysTo1970 = DaysPer400Years * 4 + DaysPer100Years * 3 + DaysPer4Years * 17 + DaysPerYear;
}
