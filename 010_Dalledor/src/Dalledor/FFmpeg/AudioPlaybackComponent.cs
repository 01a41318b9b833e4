/*
 * Decodes one audio stream and plays it on two threads. The decoder moves packets from the
 * inherited PacketQueue into _frameQueue, and AudioPlayer takes frames from that queue and passes
 * them to the renderer. Each FrameCompleted event from the renderer advances _clock. Seeking
 * happens in two phases: BeforeSeek flushes everything and parks the presenter thread, AfterSeek
 * sets the new range under PlaybackContext.SyncRoot, and the presenter thread completes the
 * request. _status and _seekRequest are shared under that lock, and Monitor.PulseAll wakes the
 * threads waiting on it.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Threading;

namespace Dalledor.FFmpeg;

public class AudioPlaybackComponent : PlaybackComponentBase<Decoder>
    , IPlaybackComponent
{
    private readonly Clock                    _clock;
    private readonly AudioPlayer              _audioPresenter;
    /// <summary>
    /// Not readonly and nullable so it can be passed by ref to the disposal helpers in the
    /// constructor's catch block and in Dispose; other members use ! on it.
    /// </summary>
    private          IAudioRenderer?          _audioRenderer;
    private readonly FrameQueue               _frameQueue;
    private readonly Thread                   _decoderThread;
    private readonly Thread                   _presenterThread;
    /// <summary>
    /// Set by AfterSeek under SyncRoot; the presenter thread takes it and clears it in the Seeking
    /// state.
    /// </summary>
    private          SeekRequest?             _seekRequest;
    /// <summary>
    /// Captured in OnStreamAttached and used by OnFramePlayback to turn renderer timestamps into
    /// clock time.
    /// </summary>
    private          Rational                 _timeBase;

    public AudioPlaybackComponent(IPlaybackContext                    playbackContext,
                                  IDecoderCodecContextFactory         decoderFactory,
                                  IFactory<IAudioRenderer>            audioRendererFactory,
                                  IPacketInfoProvider?                packetInfoProvider = null,
                                  AudioPlaybackOptions?               options            = null)
        : base(playbackContext,
               MediaType.Audio,
               PacketQueueFlags.None)
    {
        Verify.Argument.IsNotNull(decoderFactory);
        Verify.Argument.IsNotNull(audioRendererFactory);
        
        options ??= AudioPlaybackOptions.Default;
        // If building any of these objects throws, the catch hands every field to the disposal
        // helpers and rethrows, so already created native parts are released.
        try
        {
            // Shared queue: the decoder writes to it and _audioPresenter reads from it; capacity
            // defaults to 9 frames.
            _frameQueue  = new(capacity: options.FrameQueueCapacity);
            _decoder     = new(decoderCodecContextFactory: decoderFactory,
                               packetInfoProvider: packetInfoProvider ?? PacketInfoProvider.Default,
                               packetQueue:        PacketQueue,
                               frameQueue:         _frameQueue);
            _audioRenderer = audioRendererFactory.Create();
            // PacketQueue acts as the serial provider, so the player drops frames whose serial
            // predates the latest flush.
            _audioPresenter = new(frameQueue:       _frameQueue,
                                  audioRenderer:    _audioRenderer,
                                  serialProvider:   PacketQueue);
        }
        catch
        {
            Utility.Dispose(ref _decoder);
            Utility.Dispose(ref _frameQueue);
            Utility.DisposeIfDisposable(ref _audioRenderer);
            Utility.Dispose(ref _audioPresenter);
            throw;
        }

        // The clock uses the same serial, so its time reads as no-presentation until a frame of
        // the current serial has played.
        _clock = new(PacketQueue);
        // Subscribed outside the try so the handler is only attached once every part exists.
        _audioRenderer.FrameCompleted += OnFramePlayback;

        // Both threads are created here but only run after Start.
        _decoderThread   = CreateDecoderThread(priority: options.DecoderThreadPriority);
        _presenterThread = CreatePresenterThread(priority: options.PresenterThreadPriority);

        _clock.SpeedChanged += OnClockSpeedChanged;
    }

    public Clock     Clock      => _clock;
    public FrameQueue FrameQueue => _frameQueue;

    /// <summary>
    /// Call once; starting a Thread twice throws ThreadStateException.
    /// </summary>
    public void Start()
    {
        _decoderThread.Start();
        _presenterThread.Start();
    }
    /// <summary>
    /// Releases both queues and clears the renderer's buffered audio; the threads are joined only
    /// in Dispose.
    /// </summary>
    public void Stop()
    {
        PacketQueue.Dispose();
        _frameQueue.Dispose();
        _audioRenderer!.Reset();
    }
    /// <summary>
    /// First seek phase, done without taking SyncRoot. It discards queued packets, frames and
    /// rendered audio, and WaitingForSeek makes the presenter thread block until AfterSeek changes
    /// state.
    /// </summary>
    public void BeforeSeek(SeekRequest request)
    {
        Verify.Argument.IsNotNull(request);
        Verify.State.IsNotDisposed(this, IsDisposed);

        PacketQueue.Flush();
        _frameQueue.Flush();
        _audioRenderer!.Reset();
        _status = PlaybackComponentStatus.WaitingForSeek;
    }
    public void AfterSeek(SeekRequest request)
    {
        Verify.Argument.IsNotNull(request);
        Verify.State.IsNotDisposed(this, IsDisposed);

        var syncRoot = PlaybackContext.SyncRoot;
        lock (syncRoot)
        {
            var stream = Stream;
            // With no stream there is nothing to reposition, so the request completes at once.
            if (stream == null)
            {
                request.TryNotifyCompleted();
                return;
            }

            _seekRequest = request;
            _status      = PlaybackComponentStatus.Seeking;
            // Flushed again to drop frames decoded between BeforeSeek and now.
            _frameQueue.Flush();

            var timestamp = Library.RescaleTimestamp(request.Timestamp,
                                                     stream!.TimeBase);
            // Open-ended range that starts at the seek target; the decoder and the renderer get
            // the same range.
            var timeRange = new TimeRange(timestamp,
                                          long.MaxValue);
            _decoder!.PresentationRange   = timeRange;
            _audioRenderer!.PlaybackRange = timeRange;
            _audioRenderer.Reset();

            // WakeUp interrupts a wait on the player's own lock (pause or full buffer), and
            // PulseAll wakes threads waiting on SyncRoot.
            _audioPresenter.WakeUp();
            Monitor.PulseAll(syncRoot);
        }
    }

    protected override void OnStreamAttached(IInputMediaStream stream)
    {
        _timeBase = stream.TimeBase;
        base.OnStreamAttached(stream);
    }

    protected override void OnPauseStateChanged(bool isPaused)
    {
        _audioPresenter.IsPaused = isPaused;
        _clock.IsPaused          = isPaused;
    }

    /// <summary>
    /// Any exception becomes Aborted, which ends PresenterThreadProc.
    /// </summary>
    private PresentFrameResult PresentFrame()
    {
        try
        {
            return _audioPresenter.PresentFrame();
        }
        catch
        {
            return PresentFrameResult.Aborted;
        }
    }

    // presenter thread body
    protected override void PresenterThreadProc()
    {
        // Each pass decides what to do under SyncRoot, then presents one frame outside it. result
        // keeps the outcome of the previous frame.
        var syncRoot = PlaybackContext.SyncRoot;
        var result   = PresentFrameResult.Success;
        while (true)
        {
            lock (syncRoot)
            {
                if (PlaybackContext.IsStopRequested)
                {
                    break;
                }
                switch (_status)
                {
                    case PlaybackComponentStatus.Seeking:
                    {
                        if (_seekRequest != null)
                        {
                            // Cleared before notifying so each request is reported once.
                            var request = _seekRequest;
                            _seekRequest = null;
                            switch (PlaybackContext.SeekRequest!.TryNotifyCompleted(request))
                            {
                                case AsyncRequestCompletion.Completed:
                                {
                                    // The seek request has been successfully finished.
                                    // Notify that decoder status could be changed.
                                    Monitor.PulseAll(syncRoot);
                                    break;
                                }
                                case AsyncRequestCompletion.Terminated:
                                {
                                    // Other component aborted the request.
                                    Monitor.PulseAll(syncRoot);
                                    _status = PlaybackComponentStatus.Normal;
                                    continue;
                                }
                                // Other components still have work on this seek: wait on SyncRoot
                                // until the request is no longer active, or return if stop is
                                // requested.
                                case AsyncRequestCompletion.MoreRequired:
                                {
                                    do
                                    {
                                        Monitor.Wait(syncRoot);
                                        if (PlaybackContext.IsStopRequested)
                                        {
                                            return;
                                        }
                                    }
                                    while (request.IsActive);
                                    break;
                                }
                            }
                        }

                        // An EOF seen on the last frame before the seek completed moves straight
                        // to ReachedEOF.
                        if (result == PresentFrameResult.ReachedEOF)
                        {
                            _status = PlaybackComponentStatus.ReachedEOF;
                            Monitor.PulseAll(syncRoot);
                        }
                        else
                        {
                            _status = PlaybackComponentStatus.Normal;
                        }
                        break;
                    }
                    case PlaybackComponentStatus.WaitingForSeek:
                    {
                        // Aborted ends the thread, SeekPerformed goes on to Seeking, and any other
                        // update re-checks the state.
                        var update = WaitForStateUpdateNoEnter(syncRoot);
                        if (update == StateUpdate.Aborted)
                        {
                            return;
                        }
                        if (update == StateUpdate.SeekPerformed)
                        {
                            goto case PlaybackComponentStatus.Seeking;
                        }
                        continue;
                    }
                    case PlaybackComponentStatus.Normal:
                    {
                        // The pulse lets waiting threads see ReachedEOF; the thread then blocks in
                        // the ReachedEOF case.
                        if (result == PresentFrameResult.ReachedEOF)
                        {
                            _status = PlaybackComponentStatus.ReachedEOF;
                            Monitor.PulseAll(syncRoot);
                            goto case PlaybackComponentStatus.ReachedEOF;
                        }

                        break;
                    }
                    case PlaybackComponentStatus.ReachedEOF:
                    {
                        if (WaitForStateUpdate() == StateUpdate.Aborted)
                        {
                            return;
                        }
                        break;
                    }
                }
            }
            // Presenting outside the lock lets other threads take SyncRoot while the player blocks
            // on the queue or the buffer.
            result = PresentFrame();
            if (result == PresentFrameResult.Aborted)
            {
                break;
            }
        }
    }

    private void OnClockSpeedChanged(object? sender, EventArgs e)
    {
        // Keeps the renderer's playback rate equal to the clock speed.
        _audioRenderer!.Rate = _clock.Speed;
    }

    private void OnFramePlayback(object? sender, AudioPlaybackEventArgs e)
    {
        if (IsDisposed)
        {
            // The object is disposed, probably an event occured during disposing.
            return;
        }

        var presenter = e.Time;
        var serial    = PacketQueue.Serial;
        // A frame played before the last flush carries an older serial and must not move the
        // clock.
        if (serial != presenter.Serial)
        {
            return;
        }

        // A positive duration sets the clock to the end of the played frame: its start in
        // _timeBase units plus its duration. A zero or negative duration is taken as the end of
        // playback.
        if (presenter.Duration.Ticks > 0)
        {
            var pts = PlaybackUtility.GetPresentationTimestamp(presenter.Timestamp, _timeBase);
            pts += presenter.Duration;
            _clock.Set(pts, serial);
        }
        else
        {
            OnPlaybackCompleted(EventArgs.Empty);
        }
    }

    /// <summary>
    /// Order matters. The frame queue is disposed and the player deactivated so both loops can
    /// exit, then both threads are joined. Only after that are the player, decoder and renderer
    /// disposed, because the threads may still use them.
    /// </summary>
    protected override void Dispose(Boolean disposing)
    {
        base.Dispose(disposing);
        _clock.SpeedChanged -= OnClockSpeedChanged;
        _frameQueue.Dispose();
        _audioPresenter.Deactivate();
        Utility.JoinThread(_decoderThread);
        Utility.JoinThread(_presenterThread);
        _audioPresenter.Dispose();
        _decoder?.Dispose();
        Utility.DisposeIfDisposable(ref _audioRenderer);
    }
}
