using System;
using System.Diagnostics.CodeAnalysis;
using System.Threading;

namespace Dalledor.FFmpeg;

/* Plays audio frames.
    */
internal sealed class AudioPlayer : IDisposable
{
    // The maximum length of audio samples held in an audio buffer.
    private static readonly TimeSpan  MaxBufferLength = TimeSpan.FromSeconds(2);

    private readonly FrameQueue       _frameQueue;
    private readonly IAudioRenderer  _audioRenderer;
    private readonly object           _syncRoot;
    private readonly ISerialProvider  _serialProvider;
    private readonly PacketInfoContainer _packetInfo;

    // An audio frame, which is currently processed.
    private AudioFrame?               _frame;

    private bool                      _isActive;
    private bool                      _isPaused;

    /// <summary>
    /// Initializes a new <see cref="AudioPlayer" /> instance.
    /// </summary>
    /// <param name="frameQueue">
    /// A queue of audio frames.
    /// </param>
    /// <param name="audioRenderer">
    /// A player of audio samples.
    /// </param>
    /// <param name="serialProvider">
    /// A serial number provider. 
    /// </param>
    /// <exception cref="ArgumentNullException">
    /// <para><paramref name="frameQueue"/> is <see langword="null"/>.</para>
    /// <para>- or -</para>
    /// <para><paramref name="audioRenderer"/> is <see langword="null"/>.</para>
    /// <para>- or -</para>
    /// <para><paramref name="serialProvider"/> is <see langword="null"/>.</para>
    /// </exception>
    public AudioPlayer(FrameQueue frameQueue, IAudioRenderer audioRenderer, ISerialProvider serialProvider)
    {
        Verify.Argument.IsNotNull(frameQueue, nameof(frameQueue));
        Verify.Argument.IsNotNull(audioRenderer, nameof(audioRenderer));
        Verify.Argument.IsNotNull(serialProvider, nameof(serialProvider));

        _frameQueue     = frameQueue;
        _audioRenderer = audioRenderer;
        _serialProvider = serialProvider;
        _syncRoot       = new();
        _frame          = new();
        _packetInfo     = new();
        _isActive       = true;
    }

    /// <summary>
    /// Reads an audio frame from the corresponding queue and renders it.
    /// </summary>
    /// <returns>
    /// An <see cref="PresentFrameResult"/> enumeration value indicating what to do in the next step.
    /// </returns>
    /// <remarks>
    /// <b>PresentFrame</b> keeps reading an audio frame from the audio frame queue
    /// until it reaches EOF, detects a change of playback serial or the audio player is deactivated.
    /// Then the method plays the final audio frame after the current playback position interval expired
    /// and returns an appropriate value.
    /// </remarks>
    [SuppressMessage("Style", "IDE0074:Построение слиянием", Justification = "<Ожидание>")]
    public PresentFrameResult PresentFrame()
    {
        // Tracks whether _frame holds a reference that must be released on every exit path. The
        // finally block relies on it.
        bool frameDequeued = false;
        try
        {
            while (true)
            {
                if (IsDisposed || !_isActive)
                {
                    return PresentFrameResult.Aborted;
                }
                if (!frameDequeued)
                {
                    if (_frameQueue.Dequeue(_frame!, _packetInfo, block: true) == DequeueStatus.Aborted)
                    {
                        return PresentFrameResult.Aborted;
                    }
                    frameDequeued = true;
                }
                // Frames decoded before the latest seek are dropped without being rendered.
                if (_serialProvider.Serial != _packetInfo.Serial)
                {
                    _frame!.Unreference();
                    frameDequeued = false;
                    continue;
                }
                lock (_syncRoot)
                {
                    if (IsDisposed || !_isActive)
                    {
                        return PresentFrameResult.Aborted;
                    }
                    // While paused, the loop waits for a pulse from IsPaused, WakeUp, Deactivate
                    // or Dispose, then re-checks everything.
                    if (IsPaused)
                    {
                        Monitor.Wait(_syncRoot);
                        if (IsDisposed || !_isActive)
                        {
                            return PresentFrameResult.Aborted;
                        }
                        continue;
                    }

                    var state = _audioRenderer.GetBufferState();
                    // Throttles output so that about 2 s of sound at most sits in the renderer.
                    // For example, with 2.5 s buffered the wait is 0.5 s. A pulse during the wait
                    // restarts the loop.
                    if (state.FramesCount > 2 && state.Duration > MaxBufferLength)
                    {
                        var waitTime = state.Duration - MaxBufferLength;
                        if (Monitor.Wait(_syncRoot, waitTime))
                        {
                            continue;
                        }
                        // A seek may have happened during the wait.
                        if (_serialProvider.Serial != _packetInfo.Serial)
                        {
                            _frame!.Unreference();
                            frameDequeued = false;
                            continue;
                        }
                    }
                    _audioRenderer.RenderFrame(_packetInfo, _frame!);

                    // A frame with no sample format marks end of stream. It is not unreferenced
                    // here because the flag is cleared first.
                    if (_frame!.SampleFormat == SampleFormat.None)
                    {
                        frameDequeued = false;
                        return PresentFrameResult.ReachedEOF;
                    }
                    return PresentFrameResult.Success;
                }
            }
        }
        finally
        {
            if (frameDequeued)
            {
                _frame!.Unreference();
            }
        }
    }

    /// <summary>
    /// Interrupts waiting operation (if any) performed by the <see cref="PresentFrame"/> method.
    /// </summary>
    /// <remarks>
    /// The <b>WakeUp</b> method does not modify the playback state.
    /// </remarks>
    public void WakeUp()
    {
        Utility.Pulse(_syncRoot);
    }

    /// <summary>
    /// Gets or sets value indicating whether presentation must be paused.
    /// </summary>
    /// <value>
    /// <see langword="true"/> if presentation must be paused; <see langword="false"/> otherwise.
    /// </value>
    /// <remarks>
    /// <para>The property does not immediately change presentation state.
    /// Audio player changes the state when a frame is presented.</para>
    /// </remarks>
    public Boolean IsPaused
    {
        get => _isPaused;
        set
        {
            // Unlocked fast path. The check is repeated under the lock.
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
                _audioRenderer.IsPaused = value;
                _isPaused = value;
                Monitor.Pulse(_syncRoot);
            }
        }
    }

    /// <summary>
    /// De-activates audio player.
    /// </summary>
    public void Deactivate()
    {
        if (!_isActive)
        {
            return;
        }
        lock (_syncRoot)
        {
            if (!_isActive)
            {
                return;
            }
            _isActive = false;
            Monitor.Pulse(_syncRoot);
        }
    }

    public Boolean IsDisposed { get; private set; }
    public void Dispose()
    {
        if (IsDisposed)
        {
            return;
        }
        // The frame is freed under the lock, and the player is pulsed so PresentFrame stops
        // waiting on it.
        if (_frame != null)
        {
            lock (_syncRoot)
            {
                if (_frame != null)
                {
                    _frame!.Dispose();
                    _frame = null;
                    Monitor.Pulse(_syncRoot);
                }
            }
        }
        IsDisposed = true;
    }
}
