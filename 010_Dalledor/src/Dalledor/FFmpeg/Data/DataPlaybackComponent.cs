/*
 * Plays a data stream with two threads. A decoder thread created by the base class drives
 * DataDecoder, and a presenter thread loops on DataPresenter.PresentFrame; the two share
 * PacketQueue and a bounded DataQueue. Seeking happens in two steps: BeforeSeek flushes both
 * queues and sets WaitingForSeek. AfterSeek then, under PlaybackContext.SyncRoot, sets Seeking,
 * limits the decoder to timestamps from the target onward and steps the presenter. Start must run
 * after construction; Dispose joins both threads before it frees the presenter and the decoder.
 */
using System;
using System.Threading;

namespace Dalledor.FFmpeg.Data;

public class DataPlaybackComponent<T> : PlaybackComponentBase<DataDecoder<T>>, IPlaybackComponent
{
	private readonly Thread _decoderThread;
	private readonly Thread _presenterThread;
	private readonly DataQueue<T> _dataQueue;
	private IDataRenderer<T> _renderer;
	private DataPresenter<T> _presenter;
	private SeekRequest _seekRequest;

	public DataPlaybackComponent(
		IPlaybackContext playbackContext,
		IDataParserFactory<T> parserFactory,
		IFactory<IDataRenderer<T>> dataRendererFactory,
		IPacketInfoProvider packetInfoProvider = null,
		DataPlaybackOptions options = null) :

		base(playbackContext, MediaType.Data, PacketQueueFlags.None)
	{
		Verify.Argument.IsNotNull(parserFactory, nameof(parserFactory));
		Verify.Argument.IsNotNull(dataRendererFactory, nameof(dataRendererFactory));

		options ??= DataPlaybackOptions.Default;

		// If any part fails to build, the parts already created are disposed before the rethrow,
		// and no threads exist yet.
		try
		{
			_dataQueue = new DataQueue<T>(options.DataQueueCapacity);
			_decoder = new DataDecoder<T>(parserFactory, packetInfoProvider ?? PacketInfoProvider.Default, PacketQueue, _dataQueue);
			_renderer = dataRendererFactory.Create();
			_presenter = new DataPresenter<T>(_dataQueue, _renderer, PacketQueue);
		}
		catch
		{
			Utility.Dispose(ref _decoder);
			Utility.Dispose(ref _dataQueue);
			Utility.Dispose(ref _presenter);
			Utility.DisposeIfDisposable(ref _renderer);

			throw;
		}

		_decoderThread = CreateDecoderThread(options.DecoderThreadPriority);
		_presenterThread = CreatePresenterThread(options.PresenterThreadPriority);
	}

	protected override void Dispose(bool disposing)
	{
		// The data queue is disposed and the presenter deactivated before the joins, and the
		// presenter and decoder are disposed only after both threads have ended.
		base.Dispose(disposing);

		_dataQueue.Dispose();
		_presenter.Deactivate();
		Utility.JoinThread(_decoderThread);
		Utility.JoinThread(_presenterThread);
		_presenter.Dispose();
		_decoder?.Dispose();
		Utility.DisposeIfDisposable(ref _renderer);
	}

	private PresentFrameResult PresentFrame()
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

	protected override void PresenterThreadProc()
	{
		var syncRoot = PlaybackContext.SyncRoot;

		while (true)
		{
			var result = PresentFrame();
			if (result == PresentFrameResult.Aborted)
				break;

			// Completion is raised outside the lock, each time the presenter reports end of
			// stream.
			if (result == PresentFrameResult.ReachedEOF)
				OnPlaybackCompleted(EventArgs.Empty);

			Monitor.Enter(syncRoot);
			// Every continue and break inside this try runs the finally, so the lock is released
			// on each pass.
			try
			{
				if (PlaybackContext.IsStopRequested)
					break;

				switch (_status)
				{
					case PlaybackComponentStatus.Seeking:
						// The first frame after a seek decides the status: end of stream wakes the
						// waiters, and anything else resumes normal presenting.
						if (result == PresentFrameResult.ReachedEOF)
						{
							_status = PlaybackComponentStatus.ReachedEOF;
							Monitor.PulseAll(syncRoot);
						}
						else
						{
							_status = PlaybackComponentStatus.Normal;
						}
						continue;

					case PlaybackComponentStatus.WaitingForSeek:
						// The display is cleared while a seek is pending, and the thread waits
						// with the lock already held.
						_renderer.Clear();
						var r = WaitForStateUpdateNoEnter(syncRoot);
						if (r == StateUpdate.Aborted)
							return;
						if (r == StateUpdate.SeekPerformed)
							result = PresentFrameResult.Success;
						continue;

					case PlaybackComponentStatus.Normal:
						// In Normal status only end of stream drops down to the shared
						// clear-and-wait below.
						if (result != PresentFrameResult.ReachedEOF)
							continue;
						_status = PlaybackComponentStatus.ReachedEOF;
						Monitor.PulseAll(syncRoot);
						break;

					case PlaybackComponentStatus.ReachedEOF:
						break;

					default:
						continue;
				}

				_renderer.Clear();
				if (WaitForStateUpdateNoEnter(syncRoot) == StateUpdate.Aborted)
					break;
			}
			finally
			{
				Monitor.Exit(syncRoot);
			}
		}
	}

	public Clock Clock => _presenter.Clock;

	public void AfterSeek(SeekRequest request)
	{
		Verify.Argument.IsNotNull(request, nameof(request));
		Verify.State.IsNotDisposed(this, IsDisposed);

		var syncRoot = PlaybackContext.SyncRoot;
		Monitor.Enter(syncRoot);
		try
		{
			_seekRequest = request;
			_status = PlaybackComponentStatus.Seeking;
			_dataQueue.Flush();

			var stream = Stream;
			if (stream != null)
			{
				// The seek time is rescaled into the stream's time base to match the packet
				// timestamps that DataDecoder filters.
				var timestamp = Library.RescaleTimestamp(request.Timestamp, stream.TimeBase);
				_decoder.PresentationRange = new TimeRange(timestamp, long.MaxValue);
				// Step lets the presenter show one item even when paused, so the new position is
				// displayed.
				_presenter.Step();

				Monitor.PulseAll(syncRoot);
			}

			// Waiters are woken once the context reports that the seek request needs no more
			// completions.
			if (PlaybackContext.SeekRequest.TryNotifyCompleted(request) != AsyncRequestCompletion.MoreRequired)
			{
				Monitor.PulseAll(syncRoot);
			}
		}
		finally
		{
			Monitor.Exit(syncRoot);
		}
	}

	public void BeforeSeek(SeekRequest request)
	{
		Verify.Argument.IsNotNull(request, nameof(request));
		Verify.State.IsNotDisposed(this, IsDisposed);

		// The lock is not taken here; WaitingForSeek is read by the presenter thread on its next
		// pass.
		PacketQueue.Flush();
		_dataQueue.Flush();

		_status = PlaybackComponentStatus.WaitingForSeek;
	}

	public void Start()
	{
		Verify.State.IsNotDisposed(this, IsDisposed);

		// Thread.Start throws on a second call, so Start can run only once.
		_decoderThread.Start();
		_presenterThread.Start();
	}

	public void Stop()
	{
		// Only the queues are disposed here; the threads are joined in Dispose.
		PacketQueue.Dispose();
		_dataQueue.Dispose();
	}
}
