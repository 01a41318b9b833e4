/*
 * Takes items from a DataQueue one at a time and hands each to an IDataRenderer when the playback
 * clock reaches its presentation time. Each PresentFrame call dequeues an item, drops it if its
 * serial no longer matches the serial provider, and waits on a shared lock until the item is due.
 * IsPaused, Step, Deactivate, Dispose and master-clock updates all pulse that lock so the wait is
 * re-evaluated. Realtime streams and an inactive clock skip the timed wait, and the presented
 * timestamp then sets the presenter's own Clock.
 */
namespace Dalledor.FFmpeg.Data {
    using System;
    using System.Diagnostics;
    using System.Threading;

    internal sealed class DataPresenter<T> : IDisposable {
        private readonly DataQueue<T> _dataQueue;

        private readonly IDataRenderer<T> _dataRenderer;

        /// <summary>
        /// Holds the current serial; an item whose packet serial differs from this value is stale
        /// and is dropped.
        /// </summary>
        private readonly ISerialProvider _serialProvider;

        /// <summary>
        /// Monitor object for PresentFrame's waits; every state change that can end a wait pulses
        /// it.
        /// </summary>
        private readonly object _syncRoot;

        private readonly Stopwatch _stopwatch;

        private readonly Clock _clock;

        /// <summary>
        /// Snapshot of clock time, speed and activity, refilled by _clock.GetState on each
        /// non-realtime pass.
        /// </summary>
        private readonly ClockState _clockState;

        /// <summary>
        /// Receives a copy of the dequeued item's packet info, including stream and serial, and is
        /// what the renderer is given.
        /// </summary>
        private readonly PacketInfoContainer _packetInfo;

        private T _data;

        private bool _isActive;

        /// <summary>
        /// Duration of the last Present call, measured by _stopwatch and subtracted from the next
        /// wait so rendering cost does not push presentation late.
        /// </summary>
        private TimeSpan _renderTime;

        private bool _isPaused;

        /// <summary>
        /// Set by Step while paused to let one item through the pause wait; RenderData clears it.
        /// </summary>
        private bool _step;

        /// <summary>
        /// True from the moment a current item is accepted until it is rendered or dropped; the
        /// finally in PresentFrame clears it, so no item carries over between calls.
        /// </summary>
        private bool _hasData;


        public DataPresenter(DataQueue<T> dataQueue, IDataRenderer<T> dataRenderer, ISerialProvider serialProvider) {
            Verify.Argument.IsNotNull(dataQueue, nameof(dataQueue));
            Verify.Argument.IsNotNull(dataRenderer, nameof(dataRenderer));
            Verify.Argument.IsNotNull(serialProvider, nameof(serialProvider));

            _dataQueue = dataQueue;
            _dataRenderer = dataRenderer;
            _serialProvider = serialProvider;

            _packetInfo = new PacketInfoContainer();
            _stopwatch = new Stopwatch();
            _clock = new Clock(serialProvider);
            _syncRoot = new object();
            _isActive = true;
            _clockState = new ClockState();

            // Master-clock updates pulse the lock so a pending timed wait rechecks against the new
            // time; Deactivate and Dispose detach this handler.
            _clock.Updated += OnClockUpdated;
        }

        public bool AllowFrameDrop { get; set; } = true;

        public Clock Clock {
            get => _clock;
        }

        public bool IsPaused {
            get => _isPaused;
            set {
                // Checked once without the lock to skip the no-change case, then again under the
                // lock because another thread may have changed it in between; the pulse wakes
                // PresentFrame so a pause or resume takes effect.
                if (_isPaused == value) {
                    return;
                }
                lock (_syncRoot) {
                    if (_isPaused == value) {
                        return;
                    }
                    _clock.IsPaused = value;
                    _isPaused = value;
                    Monitor.Pulse(_syncRoot);
                }
            }
        }

        /// <summary>
        /// Has effect only while paused and with no step already pending; a second Step before the
        /// first item renders is ignored.
        /// </summary>
        public void Step() {
            lock (_syncRoot) {
                if (IsPaused && !_step) {
                    _step = true;
                    Monitor.Pulse(_syncRoot);
                }
            }
        }

        /// <summary>
        /// Afterwards every check in PresentFrame returns Aborted; the pulse wakes a PresentFrame
        /// waiting on the lock.
        /// </summary>
        public void Deactivate() {
            if (!_isActive) {
                return;
            }
            lock (_syncRoot) {
                if (!_isActive) {
                    return;
                }
                _isActive = false;
                _clock.Updated -= OnClockUpdated;
                Monitor.Pulse(_syncRoot);
            }
        }


        /// <summary>
        /// Blocks in the queue until an item arrives or the queue is disposed, copying its packet
        /// info into _packetInfo and its payload into _data; no next-item information is reported.
        /// </summary>
        private DequeueStatus DequeueData(out DataInfo dataInfo, out NextFrameInfo next) {
            next = NextFrameInfo.NotAvailable;
            return _dataQueue.Dequeue(_packetInfo, out dataInfo, out _data);
        }

        /// <summary>
        /// Converts the gap between a timestamp and the clock into wall time: the gap is divided by
        /// playback speed and reduced by the last render time. Example: pts 2.0 s, clock 1.5 s,
        /// speed 2 and a 10 ms render give 0.5 / 2 - 0.01 = 0.24 s. A negative result means the
        /// item is already late.
        /// </summary>
        private TimeSpan TimeToPresentation(TimeSpan presentationTimestamp) {
            var time = presentationTimestamp.Ticks - _clockState.Time.Ticks;
            if (_clockState.Speed != 1d) {
                time = (long)(time / _clockState.Speed);
            }
            time -= _renderTime.Ticks;
            return new TimeSpan(time);
        }

        /// <summary>
        /// Presents at most one item per call and returns Success after rendering it, ReachedEOF at
        /// an end-of-stream marker, or Aborted once disposed, deactivated or when the queue aborts.
        /// The locals declared before the loop keep the held item's timestamp, stream and serial
        /// across continue, so a woken wait re-evaluates the same item without dequeuing again.
        /// </summary>
        public PresentFrameResult PresentFrame() {
            TimeSpan pts = Library.NoPresentationTimeSpanValue;
            IInputMediaStream stream = null;
            int serial = 0;
            bool realtime = false;
            NextFrameInfo next = NextFrameInfo.NotAvailable;
            try {
                for (; ; ) {
                    if (IsDisposed || !_isActive) {
                        return PresentFrameResult.Aborted;
                    }
                    if (!_hasData) {
                        var status = DequeueData(out var dataInfo, out next);
                        if (status == DequeueStatus.Aborted) {
                            return PresentFrameResult.Aborted;
                        }
                        stream = _packetInfo.Stream;
                        serial = _packetInfo.Serial;
                        realtime = stream != null && stream.IsRealtime;

                        // The serial provider has moved on since this item was queued, so it is
                        // discarded and the next one is dequeued; this check comes before the EOF
                        // check, so a stale end-of-stream marker is skipped too.
                        if (_serialProvider.Serial != serial) {
                            _data = default;
                            continue;
                        }
                        if (dataInfo.Type == DataType.EndOfStream) {
                            return PresentFrameResult.ReachedEOF;
                        }

                        _hasData = true;
                        // Converts the raw timestamp with the stream's time base into a TimeSpan;
                        // _packetInfo.Stream must be non-null here.
                        pts = PlaybackUtility.GetPresentationTimestamp(dataInfo.PresentationTimestamp, _packetInfo.Stream.TimeBase);
                    } else {
                        // The serial can change while the item is held across iterations; the item
                        // is then dropped and the loop dequeues again.
                        if (_serialProvider.Serial != serial) {
                            UnreferenceData();
                            continue;
                        }
                    }

                    lock (_syncRoot) {
                        // Rechecked under the lock because Deactivate and Dispose change these
                        // flags while holding it.
                        if (IsDisposed || !_isActive) {
                            return PresentFrameResult.Aborted;
                        }
                        bool setClock;
                        // Realtime items are presented without waiting for their timestamp, and
                        // the clock then follows the presented item.
                        if (realtime) {
                            if (next.IsAvailable) {
                                UnreferenceData();
                                continue;
                            }
                            setClock = true;
                        } else {
                            _clock.GetState(_clockState);
                            // With no active clock there is nothing to wait against, so the item
                            // is rendered at once and its timestamp sets the clock.
                            if (!_clockState.IsActive) {
                                setClock = true;
                            } else if (IsPaused) {
                                setClock = false;
                            } else {
                                if (_serialProvider.Serial != serial) {
                                    UnreferenceData();
                                    continue;
                                }
                                var time = TimeToPresentation(pts);
                                if (time.Ticks < 0 && next.IsAvailable) {
                                    if (next.Serial != serial || next.Stream != stream) {
                                        UnreferenceData();
                                        continue;
                                    }
                                    if (next.Timestamp != Int64.MinValue &&
                                        (PlaybackUtility.GetPresentationTimestamp(next.Timestamp, next.Stream.TimeBase) <= _clockState.Time)) {
                                        UnreferenceData();
                                        continue;
                                    }
                                }
                                setClock = false;
                                if (time.Ticks > 0) {
                                    // Monitor.Wait returns true when pulsed before the time runs
                                    // out, for example by a pause, step or master-clock update,
                                    // and the item is then rescheduled from a fresh clock state;
                                    // false means the item is due and falls through to render.
                                    var result = Monitor.Wait(_syncRoot, time);
                                    if (IsDisposed || !_isActive) {
                                        return PresentFrameResult.Aborted;
                                    }
                                    if (_serialProvider.Serial != serial) {
                                        UnreferenceData();
                                        continue;
                                    }
                                    if (result) {
                                        continue;
                                    }
                                }
                            }
                        }

                        // Blocks until a pulse from resume, Step, Deactivate, Dispose or a
                        // master-clock update, then restarts the pass with the held item, which is
                        // dropped if its serial changed.
                        if (IsPaused && !_step) {
                            Monitor.Wait(_syncRoot);
                            if (IsDisposed || !_isActive) {
                                return PresentFrameResult.Aborted;
                            }
                            if (_serialProvider.Serial != serial) {
                                UnreferenceData();
                            }
                            continue;
                        }

                        RenderData();

                        // Only realtime items and items shown while the clock was inactive set the
                        // clock; timed items leave it unchanged.
                        if (setClock) {
                            _clock.Set(pts, serial);
                        }

                        break;
                    }
                }
                return PresentFrameResult.Success;
            } finally {
                // Whatever the exit, an item that was held but not rendered is released here.
                UnreferenceData();
            }
        }

        private void UnreferenceData() {
            if (_hasData) {
                _data = default;
                _hasData = false;
            }
        }

        /// <summary>
        /// Clears _step so a single Step renders only one item, and times the Present call into
        /// _renderTime for the next TimeToPresentation.
        /// </summary>
        private void RenderData() {
            _step = false;
            _stopwatch.Restart();
            _dataRenderer.Present(_packetInfo, _data);
            _data = default;
            _hasData = false;
            _renderTime = _stopwatch.Elapsed;
        }

        private void OnClockUpdated(Object sender, ClockUpdatedEventArgs e) {
            // Updates from other sources do not wake the presenter.
            if (e.Source == ClockUpdateSource.MasterClock) {
                Utility.Pulse(_syncRoot);
            }
        }

        // IDisposable
        public bool IsDisposed { get; private set; }

        /// <summary>
        /// Pulses the lock so a PresentFrame waiting on it wakes and returns Aborted.
        /// </summary>
        public void Dispose() {
            if (IsDisposed) {
                return;
            }
            lock (_syncRoot) {
                if (IsDisposed) {
                    return;
                }
                _clock.Updated -= OnClockUpdated;
                _data = default;
                Monitor.Pulse(_syncRoot);
                IsDisposed = true;
            }
        }
    }
}
