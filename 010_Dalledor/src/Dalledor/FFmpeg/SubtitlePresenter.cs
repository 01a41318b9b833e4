/*
 * Shows decoded subtitles at the times a clock gives, on a thread that calls PresentSubtitle again
 * and again. Each call dequeues a subtitle and drops it if its serial no longer matches the serial
 * provider. Otherwise it waits until the subtitle's start, shows it through the renderer, waits
 * until its end and hides it. Every wait is a Monitor.Wait on _syncRoot. IsPaused, Step,
 * Deactivate, Dispose and master clock updates all pulse that monitor, which cuts a wait short so
 * the loop re-reads the clock and its own state. When the clock is not active, the presenter
 * drives it by setting it to each subtitle's start.
 */
using System;
using System.Threading;

namespace Dalledor.FFmpeg
{
    internal sealed class SubtitlePresenter : IDisposable
    {
        private readonly SubtitleQueue _subtitleQueue;
        private readonly ISubtitleRenderer _subtitleRenderer;
        private readonly ISerialProvider _serialProvider;
        private readonly Clock _clock;
        private readonly ClockState _clockState;
        /// <summary>
        /// The presenting thread does every wait on this monitor, and it guards _isPaused, _step,
        /// _isActive and disposal. Each change to that state pulses it.
        /// </summary>
        private readonly object _syncRoot;

        /// <summary>
        /// One subtitle object that every dequeue refills. Unreference releases its data between
        /// uses, and only Dispose sets it to null.
        /// </summary>
        private Subtitle _subtitle;
        /// <summary>
        /// A one-shot request set by Step. It is cleared once the presenting code passes its pause
        /// check, so one subtitle gets through while paused.
        /// </summary>
        private bool _step;
        private bool _isPaused;
        private bool _isActive;

        /// <summary>
        /// Reused for every dequeue. Only its Serial is read, to tell subtitles of the current
        /// serial from stale ones.
        /// </summary>
        private readonly PacketInfoContainer _dequeuedPacketInfo = new PacketInfoContainer();

        public SubtitlePresenter(SubtitleQueue subtitleQueue, ISubtitleRenderer subtitleRenderer, ISerialProvider serialProvider)
        {
            Verify.Argument.IsNotNull(subtitleQueue, nameof(subtitleQueue));
            Verify.Argument.IsNotNull(subtitleRenderer, nameof(subtitleRenderer));
            Verify.Argument.IsNotNull(serialProvider, nameof(serialProvider));

            _subtitleQueue = subtitleQueue;
            _subtitleRenderer = subtitleRenderer;
            _serialProvider = serialProvider;

            _clock = new Clock(serialProvider);

            _syncRoot = new object();
            _isActive = true;
            _subtitle = new Subtitle();
            _clockState = new ClockState();

            // setup event handlers
            _clock.Updated += OnClockUpdated;
        }

        public Clock Clock
        {
            get { return _clock; }
        }

        public bool IsPaused
        {
            get { return _isPaused; }
            set
            {
                // Checked once without the lock so an unchanged value costs nothing, then again
                // under the lock because another thread may have changed it in between.
                if (_isPaused != value)
                {
                    // NOTE: synchronized with presenting code.
                    Monitor.Enter(_syncRoot);
                    try
                    {
                        if (_isPaused != value)
                        {
                            _clock.IsPaused = value;
                            // Correct clock state.
                            _clock.Reset();
                            _isPaused = value;
                            // Inform the playback thread
                            // that presenter state was changed.
                            Monitor.Pulse(_syncRoot);
                        }
                    }
                    finally
                    {
                        Monitor.Exit(_syncRoot);
                    }
                }
            }
        }

        public void Deactivate()
        {
            // Only the first call does anything. Clearing _isActive makes every check in
            // PresentSubtitle return Aborted, and the pulse wakes a waiting presenting thread so
            // it reaches such a check at once.
            if (_isActive)
            {
                // Remove event handlers for prevent any further interaction with the clock.
                _clock.Updated -= OnClockUpdated;

                Monitor.Enter(_syncRoot);
                try
                {
                    _isActive = false;
                    Monitor.Pulse(_syncRoot);
                }
                finally
                {
                    Monitor.Exit(_syncRoot);
                }
            }
        }

        public void Step()
        {
            // NOTE: synchronized with presenting code.
            Monitor.Enter(_syncRoot);
            try
            {
                // A step is taken only while paused. Further calls made before the presenting code
                // consumes the pending step have no effect.
                if (this.IsPaused && !_step)
                {
                    // User requested to update subtitle display while paused.
                    // Unblock presenting code and ask it
                    // to display next subtitle and stay paused.
                    _step = true;
                    Monitor.Pulse(_syncRoot);
                }
            }
            finally
            {
                Monitor.Exit(_syncRoot);
            }
        }

        /// <summary>
        /// Turns a presentation time into the wall time left until it, scaled by clock speed. For
        /// pts 10 s, clock time 8 s and speed 2 the result is 1 s; a negative result means the time
        /// has passed. It reads _clockState, so it must follow a GetState snapshot.
        /// </summary>
        private TimeSpan TimeToPresentation(TimeSpan pts)
        {
            TimeSpan result = pts - _clockState.Time;
            if (_clockState.Speed != 1.0)
                result = new TimeSpan((long)(result.Ticks / _clockState.Speed));
            return result;
        }

        /// <summary>
        /// Loops until one subtitle has been shown and, if the clock is active, its display has
        /// ended, then returns Success. It returns ReachedEOF for a subtitle with no rectangles,
        /// and Aborted when the queue aborts or the presenter is disposed or deactivated. Stale or
        /// expired subtitles are released and the next one is dequeued within the same call.
        /// </summary>
        public PresentFrameResult PresentSubtitle()
        {
            // True while _subtitle holds a subtitle of the current serial that still needs
            // handling. The outer finally releases it on any early exit.
            Boolean subtitle_initialized = false;
            // True once the held subtitle has been passed to the renderer. It must then be hidden
            // before being dropped, and it is never shown twice.
            Boolean first_frame = false;

            TimeSpan start_display_time = Library.NoPresentationTimeSpanValue;
            TimeSpan end_display_time = Library.NoPresentationTimeSpanValue;

            int serial = 0;

            try
            {
                for (; ; )
                {
                    if (IsDisposed || !_isActive)
                        return PresentFrameResult.Aborted;

                    if (!subtitle_initialized)
                    {
                        // Obtain the next decoded subtitle.
                        if (_subtitleQueue.Dequeue(_subtitle, _dequeuedPacketInfo) == DequeueStatus.Aborted)
                            return PresentFrameResult.Aborted;

                        serial = _dequeuedPacketInfo.Serial;

                        // Check serial of just dequeued packet against current serial number.
                        if (_serialProvider.Serial != serial)
                        {
                            // A stale subtitle is released and the next one dequeued; nothing has
                            // been shown for it yet.
                            _subtitle.Unreference();
                            continue;
                        }

                        // A subtitle with no rectangles is taken as the end of the stream.
                        if (_subtitle.Rects.Count == 0)
                            return PresentFrameResult.ReachedEOF;

                        subtitle_initialized = true;
                        var timestamp = _subtitle.Timestamp;
                        // Int64.MinValue marks a missing timestamp. Otherwise multiplying by 10
                        // gives 100-ns ticks, so 1,500,000 becomes 1.5 s.
                        var pts = (timestamp == Int64.MinValue) ? Library.NoPresentationTimeSpanValue : new TimeSpan(timestamp * 10);

                        // The start and end offsets are milliseconds after pts. For example, pts
                        // 1.5 s with offsets 0 and 2000 gives a window from 1.5 s to 3.5 s.
                        start_display_time = pts + TimeSpan.FromMilliseconds(_subtitle.StartDisplayTime);
                        end_display_time = pts + TimeSpan.FromMilliseconds(_subtitle.EndDisplayTime);

                        first_frame = false;
                    }
                    else if (_serialProvider.Serial != serial)
                    {
                        // Also reached after a wait cut short by a pulse. A subtitle already on
                        // screen from the old serial is hidden before it is released.
                        if (first_frame)
                        {
                            _subtitleRenderer.Show(null);
                            first_frame = false;
                        }
                        _subtitle.Unreference();
                        subtitle_initialized = false;
                        continue;
                    }

                    // Obtain exclusive access to presenter's internal state.
                    Monitor.Enter(_syncRoot);
                    try
                    {
                        // Checked again under the lock, since Dispose or Deactivate may have run
                        // after the unlocked check.
                        if (IsDisposed || !_isActive)
                            return PresentFrameResult.Aborted;

                        // Obtain a snapshot of the clock state.
                        _clock.GetState(_clockState);
                        // An inactive clock is not being driven. The timed waits are skipped, and
                        // the presenter sets the clock itself further down.
                        bool externalClock = !_clockState.IsActive;

                        if (!externalClock && !IsPaused)
                        {
                            if (_serialProvider.Serial != serial)
                            {
                                if (first_frame)
                                {
                                    _subtitleRenderer.Show(null);
                                    first_frame = false;
                                }

                                _subtitle.Unreference();
                                subtitle_initialized = false;

                                continue;
                            }

                            bool signalReceived;
                            TimeSpan delayTime;
                            Int64 delayTimeValue;

                            // The subtitle is already shown, so wait until its end, then hide it
                            // and return. A pulse restarts the loop, so the wait is recomputed
                            // from a new clock snapshot. An end already past, or beyond the limit,
                            // hides the subtitle at once.
                            if (first_frame)
                            {
                                delayTime = TimeToPresentation(end_display_time);
                                delayTimeValue = delayTime.Ticks;
                                // Waits only for a positive delay below Int32.MaxValue ticks,
                                // which is about 214.7 s.
                                if (delayTimeValue > 0 && delayTimeValue < Int32.MaxValue)
                                {
                                    signalReceived = Monitor.Wait(_syncRoot, delayTime);
                                    if (IsDisposed || !_isActive)
                                        return PresentFrameResult.Aborted;
                                    if (signalReceived)
                                        continue;
                                }
                                _subtitleRenderer.Show(null);
                                return PresentFrameResult.Success;
                            }
                            else
                            {
                                // Not shown yet, so wait until its start. If the wait times out,
                                // execution falls through to showing it.
                                delayTime = TimeToPresentation(start_display_time);
                                delayTimeValue = delayTime.Ticks;
                                if (delayTimeValue > 0 && delayTimeValue < Int32.MaxValue)
                                {
                                    signalReceived = Monitor.Wait(_syncRoot, delayTime);
                                    if (IsDisposed || !_isActive)
                                        return PresentFrameResult.Aborted;
                                    // A seek during the wait makes this subtitle stale, and
                                    // nothing is on screen for it yet.
                                    if (_serialProvider.Serial != serial)
                                    {
                                        _subtitle.Unreference();
                                        subtitle_initialized = false;
                                        continue;
                                    }
                                    if (signalReceived)
                                        continue;
                                }
                                else
                                {
                                    // The start is not in the waitable range. If the end has also
                                    // passed, the subtitle is dropped: a 5 to 7 s window with the
                                    // clock at 8 s gives -1 s. Otherwise it is shown at once.
                                    delayTime = TimeToPresentation(end_display_time);
                                    if (delayTime.Ticks <= 0)
                                    {
                                        _subtitle.Unreference();
                                        subtitle_initialized = false;
                                        continue;
                                    }
                                }
                            }
                        }

                        // This is the pause gate. Without a pending step the thread sleeps until
                        // any pulse, then reruns the whole loop, so a resume, step, seek or
                        // shutdown is acted on when it wakes.
                        if (IsPaused && !_step)
                        {
                            Monitor.Wait(_syncRoot);
                            if (IsDisposed || !_isActive)
                                return PresentFrameResult.Aborted;
                            if (_serialProvider.Serial != serial)
                            {
                                if (first_frame)
                                {
                                    _subtitleRenderer.Show(null);
                                    first_frame = false;
                                }

                                _subtitle.Unreference();
                                subtitle_initialized = false;
                            }

                            continue;
                        }

                        // Consumes the step, so the next pass blocks at the gate again.
                        _step = false;
                        // Show is called once per subtitle; later passes for the same subtitle
                        // only wait.
                        if (!first_frame)
                        {
                            _subtitleRenderer.Show(_subtitle);
                            first_frame = true;
                        }

                        // Since nothing drives the clock, its time becomes this subtitle's start
                        // under this serial, and the state is read again below.
                        if (externalClock)
                            _clock.Set(start_display_time, serial);

                        _clock.GetState(_clockState);
                        if (_clockState.IsActive)
                        {
                            // Paused after showing, so sleep until a pulse and loop. first_frame
                            // stays true, so the subtitle stays on screen and is not shown again.
                            if (IsPaused)
                            {
                                Monitor.Wait(_syncRoot);
                                if (IsDisposed || !_isActive)
                                    return PresentFrameResult.Aborted;
                                continue;
                            }

                            TimeSpan delayTime = TimeToPresentation(end_display_time);
                            Int64 delayTimeValue = delayTime.Ticks;
                            if (delayTimeValue > 0 && delayTimeValue < Int32.MaxValue)
                            {
                                bool signalReceived = Monitor.Wait(_syncRoot, delayTime);
                                if (IsDisposed || !_isActive)
                                    return PresentFrameResult.Aborted;
                                if (signalReceived)
                                    continue;
                            }

                            // An end beyond the wait limit, such as one left unknown, keeps the
                            // subtitle shown until the next one replaces it.
                            if (delayTimeValue < Int32.MaxValue)
                                _subtitleRenderer.Show(null);
                        }

                        // Releases the subtitle and leaves. Clearing subtitle_initialized stops
                        // the outer finally from releasing it twice. With an inactive clock this
                        // is reached right after showing, so the subtitle is not hidden here.
                        _subtitle.Unreference();
                        subtitle_initialized = false;
                        first_frame = false;

                        break;
                    }
                    finally
                    {
                        Monitor.Exit(_syncRoot);
                    }
                }
            }
            finally
            {
                // Releases a held subtitle on any early return. The null check covers _subtitle
                // having been set to null by Dispose.
                if (subtitle_initialized)
                    _subtitle?.Unreference();
            }

            return PresentFrameResult.Success;
        }

        /// <summary>
        /// Only master clock updates wake the presenter so it re-reads the clock. Pulse requires
        /// holding the monitor, hence the lock.
        /// </summary>
        private void OnClockUpdated(object sender, ClockUpdatedEventArgs e)
        {
            if (e.Source == ClockUpdateSource.MasterClock)
            {
                Monitor.Enter(_syncRoot);
                try
                {
                    Monitor.Pulse(_syncRoot);
                }
                finally
                {
                    Monitor.Exit(_syncRoot);
                }
            }
        }

        #region IDisposable

        public bool IsDisposed
        {
            get;
            private set;
        }

        /// <summary>
        /// Call to dispose all of the internal frame buffers.
        /// </summary>
        public void Dispose()
        {
            // The quick check skips the lock on repeat calls, and the handler is removed first so
            // no clock update arrives during disposal. Under the lock the subtitle is disposed,
            // and the pulse wakes a waiting presenter, which then sees IsDisposed and returns
            // Aborted.
            if (IsDisposed)
                return;

            _clock.Updated -= OnClockUpdated;

            // NOTE: synchronized with presenting code.
            Monitor.Enter(_syncRoot);
            try
            {
                if (IsDisposed)
                    return;

                _subtitle.Dispose();
                _subtitle = null;

                // Mark this object as disposed
                IsDisposed = true;

                // Signal to an another thread
                // to recognize the object in the new state.
                Monitor.Pulse(_syncRoot);
            }
            finally
            {
                Monitor.Exit(_syncRoot);
            }
            IsDisposed = true;
        }

        #endregion
    }
}
