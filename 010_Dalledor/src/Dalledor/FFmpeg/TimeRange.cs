/*
 * Inclusive range of long timestamps, where Everything spans every long value.
 */
namespace Dalledor.FFmpeg;

public readonly record struct TimeRange
{
    public static readonly TimeRange Everything = new(long.MinValue, long.MaxValue);

    public TimeRange(long Minimum, long Maximum)
    {
        this.Minimum = Minimum;
        this.Maximum = Maximum;
    }

    public long Minimum { get; init; }
    public long Maximum { get; init; }

    public bool Contains(long timestamp) => timestamp >= Minimum && timestamp <= Maximum;

    /// <summary>
    /// Both ends count, so touching ranges such as 0 to 10 and 10 to 20 intersect.
    /// </summary>
    public bool IntersectsWith(TimeRange range) => range.Maximum >= Minimum && range.Minimum <= Maximum;
}
