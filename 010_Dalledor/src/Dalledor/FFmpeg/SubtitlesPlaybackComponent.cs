using System;
using System.Threading;

namespace Dalledor.FFmpeg
{
    /// <summary>
    /// Supports display of synchronized subtitles.
    /// </summary>
    public class SubtitlesPlaybackComponent : PlaybackComponentBase<SubtitleDecoder>, IPlaybackComponent
    {
        /// <summary>
        /// The subtitle queue connects the decoder thread, which fills it, to the presenter thread,
        /// which empties it.
        /// </summary>
        private readonly SubtitleQueue _subtitleQueue;
        private ISubtitleRenderer _subtitleRenderer;
        private SubtitlePresenter _subtitlePresenter;

        private Thread _decoderThread;
        private Thread _presenterThread;

        private SeekRequest _seekRequest;

        public SubtitlesPlaybackComponent(IPlaybackContext playbackContext, IDecoderCodecContextFactory decoderFactory, IFactory<ISubtitleRenderer> subtitleRendererFactory, SubtitlePlaybackOptions options = null)
            : base(playbackContext, MediaType.Subtitle, PacketQueueFlags.None)
        {
            Verify.Argument.IsNotNull(decoderFactory, nameof(decoderFactory));
            Verify.Argument.IsNotNull(subtitleRendererFactory, nameof(subtitleRendererFactory));

            // A null options argument means the defaults.
            if (options == null)
                options = SubtitlePlaybackOptions.Default;

            try
            {
                _subtitleQueue = new SubtitleQueue(options.SubtitleQueueCapacity);
                _decoder = new SubtitleDecoder(decoderFactory, this.PacketQueue, _subtitleQueue);
                _subtitleRenderer = subtitleRendererFactory.Create();
                // The packet queue serves as the serial provider, so flushing it on seek makes
                // queued subtitles stale.
                _subtitlePresenter = new SubtitlePresenter(_subtitleQueue, _subtitleRenderer, this.PacketQueue);
            }
            catch
            {
                // On a failed setup everything created so far is released before rethrowing;
                // fields not yet set are expected to be skipped by Utility.
                Utility.Dispose(ref _decoder);
                Utility.Dispose(ref _subtitleQueue);
                Utility.DisposeIfDisposable(ref _subtitleRenderer);
                Utility.Dispose(ref _subtitlePresenter);
                throw;
            }

            // create thread for decoding subtitle frames
            _decoderThread = CreateDecoderThread(options.DecoderThreadPriority);

            // create thread for displaying subtitle frames
            _presenterThread = CreatePresenterThread(options.PresenterThreadPriority);
        }

        public Clock Clock
        {
            get { return _subtitlePresenter.Clock; }
        }

        public void Start()
        {
            _decoderThread.Start();
            _presenterThread.Start();
        }

        public void Stop()
        {
            // Disposing both queues releases threads blocked in enqueue or dequeue so they can
            // exit.
            this.PacketQueue.Dispose();
            _subtitleQueue.Dispose();
        }

        public void BeforeSeek(SeekRequest request)
        {
            Verify.Argument.IsNotNull(request, nameof(request));
            Verify.State.IsNotDisposed(this, IsDisposed);

            // The status is set before the queues are flushed so the presenter thread waits
            // instead of presenting flushed data.
            _status = PlaybackComponentStatus.WaitingForSeek;

            this.PacketQueue.Flush();
            _subtitleQueue.Flush();
        }

        public void AfterSeek(SeekRequest request)
        {
            Verify.Argument.IsNotNull(request, nameof(request));
            Verify.State.IsNotDisposed(this, IsDisposed);

            object lockObject = this.PlaybackContext.SyncRoot;
            Monitor.Enter(lockObject);
            try
            {
                _seekRequest = request;
                _status = PlaybackComponentStatus.Seeking;

                // Flushed again under the lock to drop subtitles decoded between BeforeSeek and
                // now.
                _subtitleQueue.Flush();

                var stream = this.Stream;
                if (stream != null)
                {
                    var pts = Library.RescaleTimestamp(request.Timestamp, stream.TimeBase);
                    // Subtitles before the seek target are skipped by the decoder.
                    _decoder.PresentationRange = new TimeRange(pts, long.MaxValue);
                    // Wakes a paused presenter so a subtitle at the new position is shown.
                    _subtitlePresenter.Step();

                    Monitor.PulseAll(lockObject);
                }
                // The seek completes here when this component holds the last needed notice;
                // waiters are woken unless more components still have to report.
                if (this.PlaybackContext.SeekRequest.TryNotifyCompleted(request) != AsyncRequestCompletion.MoreRequired)
                    Monitor.PulseAll(lockObject);
            }
            finally
            {
                Monitor.Exit(lockObject);
            }
        }

        protected override void OnStreamDetached(IInputMediaStream stream)
        {
            // If decoder thread is blocked by "subtitle queue is full",
            // it just will never exit. So we need to prevent that.
            _subtitleQueue.Flush();

            base.OnStreamDetached(stream);
        }

        protected override void OnPauseStateChanged(bool isPaused)
        {
            _subtitlePresenter.IsPaused = isPaused;
            
            base.OnPauseStateChanged(isPaused);
        }

        protected override void Dispose(bool disposing)
        {
            // Base disposal runs first; it is expected to request stop for the threads joined
            // below.
            base.Dispose(disposing);

            // Flush the queue prevents the threads from deadlocking 
            // if one of them was blocked inside "Enqueue" call.
            _subtitleQueue.Dispose();

            // Removes event subscriptions.
            _subtitlePresenter.Deactivate();

            // Threads implement proper thread termination
            // via periodic call of the IsStopRequested property,
            // so we can safety wait until it'll be done.
            Utility.JoinThread(_decoderThread);
            Utility.JoinThread(_presenterThread);

            // Dispose managed resources
            _subtitlePresenter.Dispose();
            _decoder?.Dispose();
            Utility.DisposeIfDisposable(ref _subtitleRenderer);
        }

        /// <summary>
        /// Implements thread procedure of the presenter thread.
        /// </summary>
        protected override void PresenterThreadProc()
        {
            object lockObject = this.PlaybackContext.SyncRoot;

            var result = PresentFrameResult.Success;

            while (true)
            {
                // Obtain exclusive access to the decoding information.
                Monitor.Enter(lockObject);
                try
                {
                    // Checked under the shared lock on every pass so a stop request ends the
                    // thread before the next subtitle.
                    if (this.PlaybackContext.IsStopRequested)
                        break;

                    switch (_status)
                    {
                        case PlaybackComponentStatus.Seeking:

                            // EOF met while seeking still marks the component as finished, and
                            // waiters are woken to see it.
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

                            // Wait while seek is performed.
                            // SeekPerformed -> status is switched to Seeking
                            // Stop -> exit
                            Monitor.Wait(lockObject);
                            if (this.PlaybackContext.IsStopRequested)
                                return;
                            continue;

                        case PlaybackComponentStatus.Normal:
                            // Normal operating state.
                            if (result != PresentFrameResult.ReachedEOF)
                                break;

                            // The last subtitle was presented: switch to the EOF state.
                            _status = PlaybackComponentStatus.ReachedEOF;
                            Monitor.PulseAll(lockObject);

                            // Wait until seek operation or termination request is performed.
                            if (WaitForStateUpdate() == StateUpdate.Aborted)
                                return;
                            break;

                        case PlaybackComponentStatus.ReachedEOF:
                            // EOF is reached.
                            // Because the EOF state of the component can be toggled
                            // by user's actions there is a needed to wait for seek
                            // operation from outside code.

                            // Wait until seek operation or termination request is performed.
                            if (WaitForStateUpdate() == StateUpdate.Aborted)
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

                // Decode and present a single subtitle.
                try
                {
                    result = _subtitlePresenter.PresentSubtitle();
                }
                catch
                {
                    // Any exception from presenting ends the thread the same way an abort does.
                    result = PresentFrameResult.Aborted;
                }

                switch (result)
                {
                    case PresentFrameResult.Aborted:
                        return;

                    case PresentFrameResult.ReachedEOF:
                        // Fire the Completed event
                        OnPlaybackCompleted(EventArgs.Empty);
                        break;
                }
            }
        }
    }
}
