using System;
using System.Runtime.CompilerServices;

namespace Dalledor.FFmpeg;

/// <summary>
///     Represents a clock that is used for synchronization purposes.
/// </summary>
public partial class Clock
{
    private readonly object _syncRoot = new();
    private readonly ISerialProvider    _serialProvider;
    // A primary time stamp in ticks.
    private long _pts;
    // A difference between current time and PTS in ticks.
    private long _ptsDrift;
    // The time last updated.
    private long _lastUpdated;
    // Playback rate.
    private double _speed = 1;
    // Playback serial.
    private Int32 _serial = -1;
    // Playback paused/resumed.
    private bool _isPaused;

    /// <summary>
    ///     Occurs when <see cref="Clock"/> state is updated.
    /// </summary>
    public event EventHandler<ClockUpdatedEventArgs>? Updated;
    /// <summary>
    ///     Occurs when the value of <see cref="Speed" /> is changed.
    /// </summary>
    public event EventHandler? SpeedChanged;
    /// <summary>
    ///     Occurs when the value of <see cref="IsPaused" /> is changed.
    /// </summary>
    public event EventHandler? IsPausedChanged;

    /// <summary>
    ///     Initializes a new <see cref="Clock" /> instance.
    /// </summary>
    /// <param name="serialProvider">
    ///     A playback serial provider.
    /// </param>
    /// <exception cref="ArgumentNullException">
    ///     <paramref name="serialProvider" /> is <see langword="null" />.
    /// </exception>
    public Clock(ISerialProvider serialProvider)
    {
        Verify.Argument.IsNotNull(serialProvider, nameof(serialProvider));
        _serialProvider = serialProvider;
    }

    /// <summary>
    ///     Gets or sets value indicating whether the clock is in paused state.
    /// </summary>
    /// <value>
    ///     <see langword="true" /> if the clock is in paused; <see langword="false" /> otherwise.
    /// </value>
    public bool IsPaused
    {
        get => _isPaused;
        set
        {
            if (_isPaused == value)
            {
                return;
            }
            lock (_syncRoot)
            {
                if (_isPaused == value)
                {
                    return;
                }

                // Clock time is rebased only when the serial is current. Otherwise the clock is
                // invalidated with -1 until the next Set.
                if (_serialProvider.Serial == _serial)
                {
                    var ticks = GetTicks();
                    if (value)
                    {
                        // On pause the current time is frozen in _pts. On resume, drift is
                        // recomputed from _pts so that the time paused is not counted.
                        _pts = GetPts(ticks);
                    }
                    _lastUpdated = ticks;
                    _ptsDrift = _pts - ticks;
                }
                else
                {
                    _serial = -1;
                }

                _isPaused = value;
            }
            // Raised outside the lock so handlers cannot deadlock against the clock.
            IsPausedChanged?.Invoke(this, EventArgs.Empty);
        }
    }

    /// <summary>
    ///     Gets or sets playback rate.
    /// </summary>
    public Double Speed
    {
        get => _speed;
        set
        {
            // The speed must be greater than zero.
            Verify.Argument.IsPositive(value, nameof(value));

            if (_speed == value)
            {
                return;
            }
            lock (_syncRoot)
            {
                if (_speed == value)
                {
                    return;
                }

                if (!_isPaused && _serialProvider.Serial == _serial)
                {
                    // Rebases the clock at the old speed before switching, so time already elapsed
                    // is not rescaled by the new speed.
                    Set(Get());
                }

                _speed = value;
            }
            SpeedChanged?.Invoke(this, EventArgs.Empty);
        }
    }

    /// <summary>
    ///     Gets the corresponding PTS value at the specified time.
    /// </summary>
    /// <param name="time">
    ///     A time in ticks.
    /// </param>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    private Int64 GetPts(Int64 time)
    {
        // The result equals pts + (time - lastUpdated) * speed. For example, pts 10 s, 1 s elapsed
        // and speed 2 give 12 s.
        Int64 pts = _ptsDrift + time;
        if (_speed != 1)
        {
            pts -= (Int64)((time - _lastUpdated) * (1 - _speed));
        }
        return pts;
    }

    /// <summary>
    ///     Returns the current time value.
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    private TimeSpan GetTimeCore()
        => new TimeSpan(_isPaused ? _pts : GetPts(GetTicks()));

    /// <summary>
    ///     Returns the current time.
    /// </summary>
    public TimeSpan Get()
    {
        // A clock from an old seek generation reports no time.
        lock (_syncRoot)
            return _serialProvider.Serial == _serial ? GetTimeCore() : Library.NoPresentationTimeSpanValue;
    }

    /// <summary>
    ///     Returns a state of the clock.
    /// </summary>
    /// <param name="state">
    ///     A clock state instance. The method copies <see cref="Clock"/> state to this instance.
    /// </param>
    public void GetState(ClockState state)
    {
        Verify.Argument.IsNotNull(state, nameof(state));

        lock (_syncRoot)
        {
            state.Serial    = _serial;
            state.Speed     = _speed;
            state.IsPaused  = _isPaused;
            if (_serialProvider.Serial == _serial)
            {
                state.Time       = GetTimeCore();
                state.IsActive   = state.Time != Library.NoPresentationTimeSpanValue;
            }
            else
            {
                state.Time     = Library.NoPresentationTimeSpanValue;
                state.IsActive = false;
            }
        }
    }

    /// <summary>
    ///    Resets the clock state.
    /// </summary>
    public void Reset()
    {
        // -1 never matches a real serial, so Get returns no time until the clock is set again.
        _serial = -1;
    }

    /// <summary>
    ///     Sets the clock state.
    /// </summary>
    /// <param name="pts">An AV compatible time stamp of the currently playing frame.</param>
    /// <param name="serial">A serial number of the current playback.</param>
    /// <param name="time">Current time.</param>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    private void SetCore(Int64 pts, Int32 serial, Int64 time)
    {
        lock (_syncRoot)
        {
            _pts = pts;
            _lastUpdated = time;
            _ptsDrift = pts - time;
            _serial = serial;
        }

        // Marked as a renderer update, which is the only source ClockSync forwards to slave
        // clocks.
        Updated?.Invoke(this, ClockUpdatedEventArgs.Renderer);
    }

    /// <summary>
    ///     Sets the clock state.
    /// </summary>
    /// <param name="pts">An AV compatible time stamp of the currently playing frame.</param>
    /// <param name="serial">A serial number of the current playback.</param>
    /// <param name="time">Current time.</param>
    public void Set(TimeSpan pts, int serial, TimeSpan time)
    {
        SetCore(pts.Ticks, serial, time.Ticks);
    }

    /// <summary>
    ///     Sets the clock state.
    /// </summary>
    /// <param name="pts">An AV compatible time stamp of the currently playing frame.</param>
    /// <param name="serial">A serial number of the current playback.</param>
    public void Set(TimeSpan pts, int serial)
    {
        SetCore(pts.Ticks, serial, GetTicks());
    }

    /// <summary>
    ///     Sets the clock state.
    /// </summary>
    /// <param name="pts">An AV compatible time stamp of the currently playing frame.</param>
    public void Set(TimeSpan pts)
    {
        SetCore(pts.Ticks, _serialProvider.Serial, GetTicks());
    }

    /// <summary>
    /// Re-anchors this clock to the master only when the drift reaches the threshold or the serial
    /// differs. Returns true when it re-anchors.
    /// </summary>
    internal bool Sync(TimeSpan syncTo, Int32 serial, TimeSpan threshold)
    {
        lock (_syncRoot)
        {
            long time = GetTicks();
            if (_serial == serial)
            {
                if (System.Math.Abs((_isPaused ? _pts : GetPts(time)) - syncTo.Ticks) < threshold.Ticks)
                {
                    return false;
                }
            }

            _pts = syncTo.Ticks;
            _lastUpdated = time;
            _ptsDrift = syncTo.Ticks - time;
            _serial = serial;
        }
        // Marked as a master-clock update, so a slave clock's update is never forwarded again.
        Updated?.Invoke(this, ClockUpdatedEventArgs.MasterClock);
        return true;
    }
}
