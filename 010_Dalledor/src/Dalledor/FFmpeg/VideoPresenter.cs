/*
 * Shows decoded video frames from a FrameQueue through an IVideoRenderer, timing each frame
 * against a Clock and, when allowed, dropping frames that have fallen behind. PresentFrame runs on
 * a single thread and loops until one frame is rendered, end of stream is reached, or the
 * presenter is disposed or deactivated. Other threads change pause, step, activity and disposal
 * under _syncRoot and pulse it to wake that loop. Frames whose serial no longer matches the serial
 * provider are thrown away. A single VideoFrame is reused; if Dispose runs mid-presentation, the
 * frame is freed when PresentFrame exits.
 */
using System;
using System.Diagnostics;
using System.Runtime.ExceptionServices;
using System.Threading;
using Dalledor.FFmpeg.Common;

namespace Dalledor.FFmpeg;

internal sealed class VideoPresenter : IDisposable
{
	private readonly FrameQueue _frameQueue;
	private readonly IVideoRenderer _videoRenderer;
	private readonly ISerialProvider _serialProvider;
	private readonly object _syncRoot;
	private readonly Stopwatch _stopwatch;
	private readonly Clock _clock;
	private readonly ClockState _clockState;
	private readonly PacketInfoContainer _packetInfo;
	private VideoFrame _frame;
	private bool _isActive;
	/// <summary>
	/// Duration of the last render, subtracted from the next wait so the frame finishes rendering
	/// on time.
	/// </summary>
	private TimeSpan _renderTime;
	private bool _isPaused;
	private bool _step;
	/// <summary>
	/// True while _frame holds a dequeued frame that is not yet rendered; it keeps the frame across
	/// waits so it is not dequeued again.
	/// </summary>
	private bool _hasFrame;
	/// <summary>
	/// Tells Dispose not to free _frame while PresentFrame may still be using it.
	/// </summary>
	private bool _isPresenting;

	public bool AllowFrameDrop { get; set; } = true;

	public VideoPresenter(FrameQueue frameQueue, IVideoRenderer videoRenderer, ISerialProvider serialProvider)
	{
		Verify.Argument.IsNotNull(frameQueue, nameof(frameQueue));
		Verify.Argument.IsNotNull(videoRenderer, nameof(videoRenderer));
		Verify.Argument.IsNotNull(serialProvider, nameof(serialProvider));

		_frameQueue = frameQueue;
		_videoRenderer = videoRenderer;
		_serialProvider = serialProvider;

		_packetInfo = new PacketInfoContainer();
		_frame = new VideoFrame();

		_stopwatch = new Stopwatch();
		_clock = new Clock(serialProvider);

		_syncRoot = new object();
		_isActive = true;
		_clockState = new ClockState();

		_clock.Updated += OnClockUpdated;
	}

	public Clock Clock => _clock;

	public bool IsPaused
	{
		get
		{
			return _isPaused;
		}

		set
		{
			if (_isPaused == value) return;

			Monitor.Enter(_syncRoot);
			try
			{
				if (_isPaused == value) return;

				// The clock pauses together with the presenter, and the pulse wakes a present loop
				// that is waiting on pause or on a timed wait.
				_clock.IsPaused = value;
				_isPaused = value;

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
		Monitor.Enter(_syncRoot);
		try
		{
			// A step is armed only while paused, and at most one is pending; RenderFrame clears it
			// after one frame.
			if (IsPaused && !_step)
			{
				_step = true;
				Monitor.Pulse(_syncRoot);
			}
		}
		finally
		{
			Monitor.Exit(_syncRoot);
		}
	}

	public void Deactivate()
	{
		if (!_isActive) return;

		Monitor.Enter(_syncRoot);
		try
		{
			if (!_isActive) return;

			_isActive = false;
			_clock.Updated -= OnClockUpdated;

			// Wakes a waiting PresentFrame, which then returns Aborted.
			Monitor.Pulse(_syncRoot);
		}
		finally
		{
			Monitor.Exit(_syncRoot);
		}
	}

	private DequeueStatus DequeueFrame(out NextFrameInfo next)
	{
		// With frame drop on, the queue also reports the following frame; otherwise NotAvailable
		// turns off every drop check.
		if (AllowFrameDrop) return _frameQueue.Dequeue(_frame, _packetInfo, out next);

		next = NextFrameInfo.NotAvailable;
		return _frameQueue.Dequeue(_frame, _packetInfo);
	}

	/// <summary>
	/// Clock distance scaled by speed, minus the last render time: PTS 5.0s, clock 4.0s and speed 2
	/// give 0.5s, and with a 10ms render that is 490ms. A negative value means the frame is late.
	/// </summary>
	private TimeSpan TimeToPresentation(TimeSpan presentationTimestamp)
	{
		var ticks = presentationTimestamp.Ticks - _clockState.Time.Ticks;

		if (_clockState.Speed != 1) ticks = (long)(ticks / _clockState.Speed);

		ticks -= _renderTime.Ticks;

		return new TimeSpan(ticks);
	}

	public PresentFrameResult PresentFrame() // Must only be called by a single thread
	{
		var frameTrueTimestamp = Library.NoPresentationTimeSpanValue;
		IInputMediaStream stream = null;
		var serial = 0;
		var isRealtime = false;
		var next = NextFrameInfo.NotAvailable;

		Monitor.Enter(_syncRoot);
		try
		{
			if (IsDisposed) return PresentFrameResult.Aborted;

			_isPresenting = true;
		}
		finally
		{
			Monitor.Exit(_syncRoot);
		}

		try
		{
			while (true)
			{
				if (IsDisposed || !_isActive)
				{
					return PresentFrameResult.Aborted;
				}

				if (!_hasFrame)
				{
					if (DequeueFrame(out next) == DequeueStatus.Aborted)
					{
						return PresentFrameResult.Aborted;
					}

					stream = _packetInfo.Stream;
					serial = _packetInfo.Serial;
					isRealtime = stream != null && stream.IsRealtime;

					// _hasFrame is still false here, so the frame is released directly, because
					// UnreferenceFrame would skip it.
					if (_serialProvider.Serial != serial)
					{
						_frame.Unreference();
						continue;
					}

					// A frame with no pixel format marks end of stream.
					if (_frame.PixelFormat == PixelFormat.None)
					{
						return PresentFrameResult.ReachedEOF;
					}

					_hasFrame = true;

					frameTrueTimestamp = PlaybackUtility.GetPresentationTimestamp(_frame);
				}
				else
				{
					if (_serialProvider.Serial != serial)
					{
						UnreferenceFrame();
						continue;
					}
				}

				Monitor.Enter(_syncRoot);
				try
				{
					if (IsDisposed || !_isActive)
					{
						return PresentFrameResult.Aborted;
					}

					var doPresentFrame = true;

					// Only non-realtime streams are timed. A realtime stream drops its held frame
					// whenever another is queued, so the newest one is shown.
					if (!isRealtime) // Clock
					{
						_clock.GetState(_clockState);

						// An inactive clock means the frame is shown at once and its timestamp
						// then sets the clock.
						doPresentFrame = !_clockState.IsActive;

						var skipFrameCheck = doPresentFrame || IsPaused;

						if (!skipFrameCheck)
						{
							if (_serialProvider.Serial != serial)
							{
								UnreferenceFrame();
								continue;
							}

							var timeToPresentation = TimeToPresentation(frameTrueTimestamp);

							// A late frame is dropped when the next one belongs to another serial
							// or stream, or is itself due. For example, with the clock at 10.0s, a
							// frame at 9.9s is dropped if the next one is at 9.96s.
							if (timeToPresentation.Ticks < 0 && next.IsAvailable)
							{
								if (next.Serial != serial || next.Stream != stream)
								{
									UnreferenceFrame();
									continue;
								}

								if (next.Timestamp != long.MinValue &&
									PlaybackUtility.GetPresentationTimestamp(next.Timestamp, next.Stream.TimeBase) <= _clockState.Time)
								{
									UnreferenceFrame();
									continue;
								}
							}

							if (timeToPresentation.Ticks > 0)
							{
								// A pulse from pause, deactivation or a master clock update
								// returns true, and the checks run again; a timeout falls through
								// to rendering.
								var waitResult = Monitor.Wait(_syncRoot, timeToPresentation);

								if (IsDisposed || !_isActive)
								{
									return PresentFrameResult.Aborted;
								}

								if (_serialProvider.Serial != serial)
								{
									UnreferenceFrame();
									continue;
								}

								if (waitResult) continue;
							}
						}
					}
					else if (next.IsAvailable)
					{
						UnreferenceFrame();
						continue;
					}

					if (IsPaused && !_step)
					{
						// While paused, the frame is kept until a pulse arrives, and dropped only
						// if the serial has changed.
						Monitor.Wait(_syncRoot);

						if (IsDisposed || !_isActive)
						{
							return PresentFrameResult.Aborted;
						}

						if (_serialProvider.Serial != serial)
						{
							UnreferenceFrame();
						}

						continue;
					}

					RenderFrame();

					if (doPresentFrame)
					{
						_clock.Set(frameTrueTimestamp, serial);
					}

					break;
				}
				finally
				{
					Monitor.Exit(_syncRoot);
				}
			}

			return PresentFrameResult.Success;
		}
		finally
		{
			// Releases any held frame and, if Dispose ran during presentation, frees the frame
			// here.
			Monitor.Enter(_syncRoot);
			try
			{
				UnreferenceFrame();
				_isPresenting = false;

				if (IsDisposed) Utility.Dispose(ref _frame);
			}
			finally
			{
				Monitor.Exit(_syncRoot);
			}
		}
	}

	private void UnreferenceFrame()
	{
		if (_hasFrame)
		{
			_frame.Unreference();
			_hasFrame = false;
		}
	}

	private void RenderFrame()
	{
		// The render is timed so TimeToPresentation can allow for it on the next frame.
		_step = false;

		_stopwatch.Restart();
		_videoRenderer.RenderFrame(_packetInfo, _frame);
		_frame.Unreference();
		_hasFrame = false;

		_renderTime = _stopwatch.Elapsed;
	}

	private void OnClockUpdated(object sender, ClockUpdatedEventArgs e)
	{
		// Only master-clock updates wake the loop, so a pending wait is worked out again against
		// the new time.
		if (e.Source == ClockUpdateSource.MasterClock)
		{
			Utility.Pulse(_syncRoot);
		}
	}

	public bool IsDisposed { get; private set; }

	public void Dispose()
	{
		if (IsDisposed) return;

		Monitor.Enter(_syncRoot);
		try
		{
			if (IsDisposed) return;

			_clock.Updated -= OnClockUpdated;
			// While a presentation is running, the frame is left for PresentFrame's finally to
			// free.
			if (!_isPresenting) Utility.Dispose(ref _frame);

			Monitor.Pulse(_syncRoot);

			IsDisposed = true;
		}
		finally
		{
			Monitor.Exit(_syncRoot);
		}
	}
}
