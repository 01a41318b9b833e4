/*
 * Plays a video stream with a decoder thread and a presenter thread, both created through the base
 * class. A Decoder connects the packet queue to a FrameQueue, and a VideoPresenter is built over
 * that queue and the renderer. The presenter thread presents one frame, then acts on the status
 * under the playback context's SyncRoot. A seek runs in two steps. BeforeSeek flushes both queues
 * and sets WaitingForSeek. AfterSeek sets Seeking, limits the decoder to frames from the target
 * time and wakes the threads, and the presenter thread then reports the request complete.
 */
using System;
using System.Threading;

namespace Dalledor.FFmpeg
{
    /// <summary>
    /// Implements playback of the video stream.
    /// </summary>
    public class VideoPlaybackComponent : PlaybackComponentBase<Decoder>, IPlaybackComponent
    {
        private readonly FrameQueue _frameQueue;
        private readonly VideoPresenter _presenter;
        private readonly Thread _decoderThread;
        private readonly Thread _presenterThread;
        private IVideoRenderer _videoRenderer;
        /// <summary>
        /// Set by AfterSeek and taken by the presenter thread, which reports it completed once.
        /// </summary>
        private SeekRequest _seekRequest;

        /// <summary>
        /// The base call runs before options is defaulted below, which is why it falls back to
        /// VideoPlaybackOptions.Default for the packet queue flags itself.
        /// </summary>
        public VideoPlaybackComponent(IPlaybackContext playbackContext, IDecoderCodecContextFactory decoderFactory,
            IFactory<IVideoRenderer> videoRendererFactory, IPacketInfoProvider packetInfoProvider = null, VideoPlaybackOptions options = null)
            : base(playbackContext, MediaType.Video, options?.PacketQueueFlags ?? VideoPlaybackOptions.Default.PacketQueueFlags)
        {
            Verify.Argument.IsNotNull(decoderFactory, nameof(decoderFactory));
            Verify.Argument.IsNotNull(videoRendererFactory, nameof(videoRendererFactory));

            if (options == null)
                options = VideoPlaybackOptions.Default;

            // If any part fails, the parts already created are disposed and the exception is
            // rethrown.
            try
            {
                _frameQueue = new FrameQueue(options.FrameQueueCapacity);
                _decoder = new Decoder(decoderFactory, packetInfoProvider ?? PacketInfoProvider.Default, this.PacketQueue, _frameQueue);
                _videoRenderer = videoRendererFactory.Create();
                _presenter = new VideoPresenter(_frameQueue, _videoRenderer, this.PacketQueue);
            }
            catch
            {
                Utility.Dispose(ref _decoder);
                Utility.Dispose(ref _frameQueue);
                Utility.DisposeIfDisposable(ref _videoRenderer);
                Utility.Dispose(ref _presenter);
                throw;
            }

            // The threads are created here but only started by Start.
            _decoderThread = this.CreateDecoderThread(options.DecoderThreadPriority);
            _presenterThread = this.CreatePresenterThread(options.PresenterThreadPriority);
        }

        protected override void Dispose(bool disposing)
        {
            // The order matters. The frame queue is disposed and the presenter deactivated so
            // blocked threads can end, then the threads are joined, and only then are the objects
            // they use disposed.
            base.Dispose(disposing);

            // Flush the queue prevents the threads from deadlocking 
            // if one of them was blocked inside "Enqueue" call.
            _frameQueue.Dispose();

            // Removes event subscriptions.
            _presenter.Deactivate();

            // Threads implement proper thread termination
            // via periodic call of the IsStopRequested property,
            // so we can safety wait until it'll be done.
            Utility.JoinThread(_decoderThread);
            Utility.JoinThread(_presenterThread);

            // Dispose managed resources
            _presenter.Dispose();
            _decoder?.Dispose();
            Utility.DisposeIfDisposable(ref _videoRenderer);
        }

        /// <summary>
        /// Passes straight through to the presenter.
        /// </summary>
        public bool AllowFrameDrop
        {
            get { return _presenter.AllowFrameDrop; }
            set { _presenter.AllowFrameDrop = value; }
        }

        public Clock Clock
        {
            get { return _presenter.Clock; }
        }

        public FrameQueue FrameQueue
        {
            get { return _frameQueue; }
        }

        protected override void OnPauseStateChanged(bool isPaused)
        {
            // Forwarded to the presenter before the base class handles the change.
            _presenter.IsPaused = isPaused;

            base.OnPauseStateChanged(isPaused);
        }

        protected override void OnStreamDetached(IInputMediaStream stream)
        {
            // If decoder thread is blocked by "frame queue is full",
            // it just will never exit. So we need to prevent that.
            _frameQueue.Flush();

            base.OnStreamDetached(stream);
        }

        public void Start()
        {
            // A second call fails, since a Thread can be started only once.
            Verify.State.IsNotDisposed(this, this.IsDisposed);

            _decoderThread.Start();
            _presenterThread.Start();
        }

        public void Stop()
        {
            this.PacketQueue.Dispose();
            _frameQueue.Dispose();
        }

        /// <summary>
        /// Runs without SyncRoot and without argument or disposal checks. The presenter thread sees
        /// WaitingForSeek at its next status check and waits for AfterSeek.
        /// </summary>
        public void BeforeSeek(SeekRequest request)
        {
            this.PacketQueue.Flush();
            _frameQueue.Flush();

            _status = PlaybackComponentStatus.WaitingForSeek;
        }

        public void AfterSeek(SeekRequest request)
        {
            Verify.Argument.IsNotNull(request, nameof(request));
            Verify.State.IsNotDisposed(this, IsDisposed);

            object lockObject = this.PlaybackContext.SyncRoot;
            Monitor.Enter(lockObject);
            try
            {
                var stream = this.Stream;
                // With no stream, or a stream that is only an attached picture, the request is
                // marked complete at once and nothing else changes.
                if (stream == null || stream.Disposition.HasFlag(Disposition.AttachedPicture))
                {
                    request.TryNotifyCompleted();
                    return;
                }
                // Kept for the presenter thread, which reports completion after its next frame.
                _seekRequest = request;
                _status = PlaybackComponentStatus.Seeking;

                // Flushed again under the lock, dropping frames decoded between BeforeSeek and
                // now.
                _frameQueue.Flush();

                // The target timestamp is converted with the stream's time base, and the decoder
                // then presents frames from that pts up to Int64.MaxValue.
                var pts = Library.RescaleTimestamp(request.Timestamp, stream.TimeBase);
                _decoder.PresentationRange = new TimeRange(pts, Int64.MaxValue);
                _presenter.Step();

                // Wakes the presenter thread waiting in WaitingForSeek.
                Monitor.PulseAll(lockObject);
            }
            finally
            {
                Monitor.Exit(lockObject);
            }
        }

        /// <summary>
        /// Any exception from the presenter becomes Aborted, which ends the presenter thread.
        /// </summary>
        PresentFrameResult PresentFrame()
        {
            try
            {
                return _presenter.PresentFrame();
            }
            catch
            {
                return PresentFrameResult.Aborted;
            }
        }

        /// <summary>
        /// Implements thread procedure of the presenter thread.
        /// </summary>
        protected override void PresenterThreadProc()
        {
            // The playback context's lock, also taken by AfterSeek. Status changes and their waits
            // happen under it.
            object lockObject = this.PlaybackContext.SyncRoot;

            for (; ; )
            {
                // The frame is presented without holding SyncRoot; the lock is taken only
                // afterwards to read and change the status.
                var result = this.PresentFrame();

                switch (result)
                {
                    case PresentFrameResult.Aborted:
                        return;

                    case PresentFrameResult.ReachedEOF:
                        // Fire the Completed event
                        this.OnPlaybackCompleted(EventArgs.Empty);
                        break;
                }
                // Wait until the termination or seek have been requested.
                Monitor.Enter(lockObject);
                try
                {
                    if (this.PlaybackContext.IsStopRequested)
                        return;

                    switch (_status)
                    {
                        case PlaybackComponentStatus.Seeking:
                            // Taken and cleared under the lock, so the request is reported only
                            // once.
                            if (_seekRequest != null)
                            {
                                SeekRequest request = _seekRequest;
                                _seekRequest = null;
                                // Completed or Terminated wakes the threads waiting on SyncRoot.
                                // MoreRequired means the request is not finished yet, so this
                                // thread waits until it is no longer active or a stop is
                                // requested.
                                switch (this.PlaybackContext.SeekRequest.TryNotifyCompleted(request))
                                {
                                    case AsyncRequestCompletion.Completed:
                                    case AsyncRequestCompletion.Terminated:
                                        Monitor.PulseAll(lockObject);
                                        break;

                                    case AsyncRequestCompletion.MoreRequired:
                                        do
                                        {
                                            Monitor.Wait(lockObject);
                                            if (this.PlaybackContext.IsStopRequested)
                                                return;
                                        } while (request.IsActive);
                                        break;
                                }
                            }

                            // An end of stream reached during the seek moves straight to
                            // ReachedEOF instead of Normal.
                            if (result == PresentFrameResult.ReachedEOF)
                            {
                                _status = PlaybackComponentStatus.ReachedEOF;
                                Monitor.PulseAll(lockObject);
                            }
                            else
                            {
                                _status = PlaybackComponentStatus.Normal;
                            }

                            break;

                        case PlaybackComponentStatus.WaitingForSeek:
                            {
                                // Wait while seek is performed.
                                // SeekPerformed -> status is switched to Seeking
                                // Stop -> exit
                                var state = this.WaitForStateUpdateNoEnter(lockObject);
                                // Aborted ends the thread; any other outcome loops back to present
                                // the next frame.
                                if (state == StateUpdate.Aborted)
                                    return;

                                if (state == StateUpdate.SeekPerformed)
                                    result = PresentFrameResult.Success;

                                break;
                            }

                        case PlaybackComponentStatus.Normal:
                            // Normal operating state.
                            if (result != PresentFrameResult.ReachedEOF)
                                break;

                            // The last frame was presented: switch to the EOF state.
                            _status = PlaybackComponentStatus.ReachedEOF;
                            // Threads waiting on SyncRoot are woken to see the EOF status before
                            // this thread waits.
                            Monitor.PulseAll(lockObject);

                            // Wait until seek operation or termination request is performed.
                            if (this.WaitForStateUpdateNoEnter(lockObject) == StateUpdate.Aborted)
                                return;
                            break;

                        case PlaybackComponentStatus.ReachedEOF:
                            // EOF is reached.
                            // Because the EOF state of the component can be toggled
                            // by user's actions there is a needed to wait for seek
                            // operation from outside code.

                            // Wait until seek operation or termination request is performed.
                            if (this.WaitForStateUpdateNoEnter(lockObject) == StateUpdate.Aborted)
                                return;

                            // If seek operation was initiated
                            // proceed the frame decoding operation.
                            break;
                    }
                }
                finally
                {
                    Monitor.Exit(lockObject);
                }
            }
        }
    }
}
