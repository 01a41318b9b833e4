/*
 * Adds a time limit to an InterruptCallback. A stopwatch starts at construction, and any Cancel
 * event raised after the limit is reached cancels the native operation and sets WasTriggered,
 * which ThrowIfTriggered turns into a TimeoutException. With InfiniteTimeSpan no handler is
 * attached, so it never triggers.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Threading;
using FFmpeg;
using Dalledor.FFmpeg.Common;

namespace Dalledor.FFmpeg;

/// <summary>
/// Represents a callback to invoke when a native operation needs to be interrupted.
/// </summary>
internal sealed class TimeoutCallback : DisposableBase
{
    private readonly Stopwatch _stopwatch;
    private readonly TimeSpan _timeout;
    private readonly EventHandler<CancelEventArgs>? _handler;

    public TimeoutCallback(InterruptCallback interrupt, TimeSpan timeout)
    {
        Interrupt = interrupt;
        _timeout = timeout;
        _stopwatch = Stopwatch.StartNew();

        if (timeout != System.Threading.Timeout.InfiniteTimeSpan)
        {
            _handler = OnCancel;
            interrupt.Cancel += _handler;
        }
    }

    private InterruptCallback Interrupt { get; }
    
    public bool WasTriggered { get; private set; }
    
    public void ThrowIfTriggered(string message)
    {
        if (WasTriggered)
            throw new TimeoutException(message);
    }
    
    private void OnCancel(object? sender, CancelEventArgs e)
    {
        // The comparison is strict: with a 5-second timeout, a check at exactly 5 seconds does not
        // cancel, but one at 5.001 seconds does. WasTriggered is never reset after that.
        if (_stopwatch.Elapsed > _timeout)
        {
            e.Cancel = true;
            WasTriggered = true;
        }
    }

    /// <inheritdoc/>
    protected override void Dispose(bool disposing)
    {
        // The handler is detached only on explicit disposal, not during finalization.
        if (disposing)
            Interrupt.Cancel -= _handler;
    }
}
