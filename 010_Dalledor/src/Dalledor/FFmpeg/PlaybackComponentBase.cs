/*
 * Base for a per-stream playback component that owns a packet queue, wires it to an input stream
 * and runs decoder and presenter threads supplied by subclasses. Assigning Stream moves the queue
 * from the old stream to the new one and resets Status to Normal; pause and stream changes reach
 * subclasses through virtual hooks. Worker threads block in WaitForStateUpdate on the playback
 * context's SyncRoot until a stop is requested or Status turns to Seeking. Disposing detaches the
 * queue from the current stream and disposes the queue.
 */
using System;
using System.Threading;
using Dalledor.FFmpeg.Common;

namespace Dalledor.FFmpeg
{
    public abstract class PlaybackComponentBase : DisposableBase
    {
        private IInputMediaStream _stream;
        private bool _isPaused;
        /// <summary>
        /// Protected so subclasses can change it; a value of Seeking is what ends the wait in
        /// WaitForStateUpdateNoEnter.
        /// </summary>
        protected PlaybackComponentStatus _status;

        public IPlaybackContext PlaybackContext { get; }

        public MediaType MediaType { get; }

        public PacketQueue PacketQueue { get; }

        public IInputMediaStream Stream
        {
            get => _stream;
            set
            {
                Verify.State.IsNotDisposed(this, this.IsDisposed);

                // Reassigning the same instance does nothing, so the flush and hooks run only on a
                // real change.
                if (!ReferenceEquals(_stream, value))
                {
                    if (_stream != null)
                    {
                        // The queue is detached before the flush, so the old stream is no longer
                        // wired to it when it is emptied.
                        _stream.DetachPacketReceiver(this.PacketQueue);
                        this.PacketQueue.Flush();
                        OnStreamDetached(_stream);
                    }

                    _stream = value;

                    if (_stream != null)
                    {
                        // A newly attached stream starts with Normal status, clearing any earlier
                        // state such as Seeking.
                        _status = PlaybackComponentStatus.Normal;
                        _stream.AttachPacketReceiver(this.PacketQueue);
                        OnStreamAttached(_stream);
                    }
                }
            }
        }

        public PlaybackComponentStatus Status
        {
            get => _status;
        }

        public bool IsPaused
        {
            get => _isPaused;
            set
            {
                // The hook runs only on an actual change, on the thread that set the property.
                if (_isPaused != value)
                {
                    _isPaused = value;
                    OnPauseStateChanged(value);
                }
            }
        }

        /// <summary>
        /// False with no stream, for an attached-picture stream, or once the queue is disposed;
        /// otherwise false only when the queue holds more than 25 packets spanning over one second.
        /// </summary>
        public virtual bool NeedsPackets
        {
            get
            {
                var stream = this.Stream;

                if (stream == null || stream.Disposition.HasFlag(Disposition.AttachedPicture))
                {
                    return false;
                }

                if (this.PacketQueue.IsDisposed)
                {
                    return false;
                }

                if (this.PacketQueue.Count > 25)
                {
                    long duration = this.PacketQueue.Duration;

                    // Duration is in stream time-base units. With a time base of 1/90000, a
                    // duration of 45000 is 0.5 s (still true), while 180000 is 2 s (false). A zero
                    // or negative duration never counts as enough.
                    if (duration > 0L && duration * (double)stream.TimeBase > 1.0)
                    {
                        return false;
                    }
                }

                return true;
            }
        }

        protected PlaybackComponentBase(IPlaybackContext playbackContext, MediaType mediaType, PacketQueueFlags packetQueueFlags)
        {
            Verify.Argument.IsNotNull(playbackContext, nameof(playbackContext));

            this.PlaybackContext = playbackContext;
            this.MediaType = mediaType;
            this.PacketQueue = new PacketQueue(packetQueueFlags);
        }

        /// <summary>
        /// Caller must already hold syncRoot, as Monitor.Wait requires. Each wake-up rechecks the
        /// stop request first, so a stop wins over a pending seek; the loop returns only in one of
        /// these two states and relies on another thread pulsing syncRoot.
        /// </summary>
        protected StateUpdate WaitForStateUpdateNoEnter(object syncRoot)
        {
            while (true)
            {
                if (this.PlaybackContext.IsStopRequested)
                {
                    return StateUpdate.Aborted;
                }
                else if (_status == PlaybackComponentStatus.Seeking)
                {
                    return StateUpdate.SeekPerformed;
                }

                Monitor.Wait(syncRoot);
            }
        }

        /// <summary>
        /// Same wait, taking and releasing the playback context's SyncRoot around it.
        /// </summary>
        protected StateUpdate WaitForStateUpdate()
        {
            var syncRoot = this.PlaybackContext.SyncRoot;
            Monitor.Enter(syncRoot);

            try
            {
                return WaitForStateUpdateNoEnter(syncRoot);
            }
            finally
            {
                Monitor.Exit(syncRoot);
            }
        }

        protected virtual void OnStreamDetached(IInputMediaStream stream)
        {
        }

        protected virtual void OnStreamAttached(IInputMediaStream stream)
        {
        }

        protected virtual void OnPauseStateChanged(bool isPaused)
        {
        }

        public event EventHandler PlaybackCompleted;

        protected virtual void OnPlaybackCompleted(EventArgs e)
        {
            PlaybackCompleted?.Invoke(this, e);
        }

        /// <summary>
        /// Background threads, so they do not keep the process alive; the thread name includes the
        /// media type name.
        /// </summary>
        protected Thread CreateDecoderThread(ThreadPriority priority)
        {
            return new Thread(DecoderThreadProc)
            {
                Name = $"FFmpeg {this.MediaType.GetName()} decoder thread",
                Priority = priority,
                IsBackground = true
            };
        }

        protected Thread CreatePresenterThread(ThreadPriority priority)
        {
            return new Thread(PresenterThreadProc)
            {
                Name = $"FFmpeg {this.MediaType.GetName()} presenter thread",
                Priority = priority,
                IsBackground = true
            };
        }

        protected abstract void DecoderThreadProc();

        protected abstract void PresenterThreadProc();

        /// <summary>
        /// Runs the detach and queue disposal whatever the value of disposing.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            this.Stream?.DetachPacketReceiver(this.PacketQueue);
            this.PacketQueue.Dispose();
        }

        /// <summary>
        /// Why WaitForStateUpdate returned: a playback stop was requested, or Status became
        /// Seeking.
        /// </summary>
        protected enum StateUpdate
        {
            Aborted,
            SeekPerformed
        }
    }
}
