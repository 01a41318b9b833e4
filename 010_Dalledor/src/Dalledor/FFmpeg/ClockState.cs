using System;

namespace Dalledor.FFmpeg;

/// <summary>
///     Represents an immutable state of other <see cref="Clock" /> object.
/// </summary>
public sealed class ClockState
{
    /// <summary>
    ///     Gets a playback serial number for this state.
    /// </summary>
    public Int32 Serial { get; internal set; }
    /// <summary>
    ///     Gets value indicating whether this state is active.
    /// </summary>
    public Boolean IsActive { get; internal set; }
    /// <summary>
    ///     Gets a time value for this state.
    /// </summary>
    public TimeSpan Time { get; internal set; }
    /// <summary>
    ///     Gets a speed for this state.
    /// </summary>
    public Double Speed { get; internal set; }
    /// <summary>
    ///     Gets value indicating whether the clock is paused.
    /// </summary>
    public Boolean IsPaused { get; internal set; }
}
