/*
 * Immutable value that pairs a duration with a frame count and compares equal only when both
 * match.
 */
using System;

namespace Dalledor.FFmpeg;

public readonly record struct AudioBufferState
{
    public AudioBufferState(TimeSpan Duration, int FramesCount)
    {
        this.Duration = Duration;
        this.FramesCount = FramesCount;
    }

    public TimeSpan Duration { get; init; }
    public int FramesCount { get; init; }
}
