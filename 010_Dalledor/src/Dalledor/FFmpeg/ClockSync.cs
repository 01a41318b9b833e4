/*
 * Keeps slave clocks in line with a master clock. When the master's renderer updates it, the
 * master's time and serial go to every slave. A slave resets only if its serial differs or it is
 * off by at least SyncThreshold. Dispose unsubscribes from the master.
 */
using System;

namespace Dalledor.FFmpeg;

internal class ClockSync : IDisposable
{
    /// <summary>
    /// 40 milliseconds.
    /// </summary>
    private static readonly TimeSpan DefaultSyncThreshold = TimeSpan.FromSeconds(0.04);

    private readonly Clock       _master;
    private readonly Clock[]     _slaves;
    private readonly ClockState  _masterState;

    public TimeSpan SyncThreshold { get; set; } = DefaultSyncThreshold;

    public ClockSync(Clock master, Clock[] slaves)
    {
        Verify.Argument.IsNotNull(master, nameof(master));
        Verify.Argument.IsNotNull(slaves, nameof(slaves));

        _masterState = new ClockState();
        _master = master;
        _slaves = slaves;
        _master.Updated += OnMasterClockUpdated;
    }

    private void OnMasterClockUpdated(object? sender, ClockUpdatedEventArgs e)
    {
        // Updates raised by Clock.Sync carry MasterClock and are ignored here.
        if (e.Source == ClockUpdateSource.Renderer)
        {
            _master.GetState(_masterState);
            // An inactive state means the master has no valid time for the current serial, so the
            // slaves are left alone.
            if (_masterState.IsActive)
            {
                foreach (var slave in _slaves)
                {
                    slave.Sync(_masterState.Time, _masterState.Serial, SyncThreshold);
                }
            }
        }
    }

    public void Dispose()
    {
        _master.Updated -= OnMasterClockUpdated;
    }
}
