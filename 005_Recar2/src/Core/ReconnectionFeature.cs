/*
 * Watches a video channel for stalled frames and restarts its image source. OnFrameReceived
 * records each frame's arrival time. A watch timer firing every UpdateMatrixTimeout compares that
 * time to now; on a stall it reports signal lost, stops both timers and hands StartReconnect to
 * the thread pool. StartReconnect cycles the source through Stop and Play every
 * ReconnectionTimeout until frames flow again or it is cancelled, then reports signal received and
 * rearms the timers. A second timer restarts the source every CyclicReconnectionTimeout. Timers
 * are armed on channel start, disarmed on stop and reset on parameter changes.
 */
using System;
using Dalledor;
using Dalledor.Framework;
using Dalledor.Imaging;
using Dalledor.Storage;
using Dalledor.Video;
using System.Threading;
using Dalledor.Diagnostics.Logs;
using System.Threading.Tasks;

namespace Recar2.Core {
	internal sealed class ReconnectionFeature
		:IVideoChannelConfigurationFeature, IVideoChannelFeature, IVideoChannelPostProcessFeature, IDisposable {

		[CanBeNull]
		public ReconnectionFeatureParameters Parameters {
			get {
				return Configuration.Parameters;
			}
			set {
				Configuration.Parameters = value;
			}
		}


		[NotNull]
		private ILog Log {
			get;
		}
		

		[NotNull]
		private Action<SignalLostEventArgs> OnSignalLost {
			get;
		}
		

		[NotNull]
		private Action OnSignalReceived {
			get;
		}


		[NotNull]
		private IVideoChannelContext VideoChannelContext {
			get;
		}


		[NotNull]
		private ReconnectionFeatureConfiguration Configuration {
			get;
		}


		private Timer VideoChannelLastFrameWatchTimer {
			get;
		}


		[NotNull]
		private Timer CyclicReconnectTimer {
			get;
		}


		private DateTime LastFrameTimestamp {
			get;
			set;
		}


		private bool ReconnectionIsWorking {
			get;
			set;
		}


		private bool UserCancel {
			get {
				// True stops a running reconnection loop: no source, a stopped channel, or
				// reconnection turned off.
				if (this.VideoChannelContext.ImageSource == null || !this.VideoChannelContext.IsWorking || !Parameters.Reconnection) {
					return true;
				}
				return false;
			}
		}


		private bool UserCyclicCancel {
			get {
				if (this.VideoChannelContext.ImageSource == null || !this.VideoChannelContext.IsWorking || !Parameters.CyclicReconnection) {
					return true;
				}
				return false;
			}
		}


		private TimeSpan Difference {
			get {
				// Time since the last frame or channel start; LastFrameTimestamp stays
				// DateTime.MinValue until either happens, and the watch callback skips that case.
				return DateTime.Now - LastFrameTimestamp;
			}
		}


		/// <summary>
		/// Shared by both timer callbacks; they use TryEnter, so a tick that arrives while another
		/// check holds it is skipped rather than queued.
		/// </summary>
		[NotNull]
		private object TimerSync {
			get;
		} = new object();


		public ReconnectionFeature(IVideoChannelContext videoChannelContext) {
			Verify.Argument.IsNotNull(videoChannelContext, nameof(videoChannelContext));

			this.VideoChannelContext = videoChannelContext;
			Log = videoChannelContext.Log;

			Configuration = new ReconnectionFeatureConfiguration();

			// Timers built with only a callback start disarmed; the timer state methods and
			// OnParametersChanged arm them.
			VideoChannelLastFrameWatchTimer = new Timer(OnVideoChannelLastFrameWatchTimer);
			CyclicReconnectTimer = new Timer(OnReconnectionCyclicTimerTick);

			Configuration.ParametersChanged += OnParametersChanged;
		
			this.VideoChannelContext.VideoChannelStarted += OnVideoChannelStarted;
			this.VideoChannelContext.VideoChannelStopped += OnVideoChannelStopped;

			OnSignalLost = videoChannelContext.OnSignalLost;
			OnSignalReceived = videoChannelContext.OnSignalReceived;
		}


		/// <summary>
		/// ReconnectionIsWorking keeps a second reconnection from starting while one is running.
		/// </summary>
		private bool CanReconnect() {
			return  Parameters.Reconnection && this.VideoChannelContext.IsWorking
				&& this.VideoChannelContext.ImageSource != null && !ReconnectionIsWorking;
		}


		private bool CanCycleReconnect() {
			return Parameters.CyclicReconnection && this.VideoChannelContext.IsWorking
				&& this.VideoChannelContext.ImageSource != null && !ReconnectionIsWorking;
		}


		private enum CyclicReconnectTimerState {
			On,
			Off
		}


		private void SetVideoChannelLastFrameWatchTimerState(VideoChannelLastFrameWatchTimerState state) {
			switch (state) {
				case VideoChannelLastFrameWatchTimerState.On:
					VideoChannelLastFrameWatchTimer.Change(Parameters.UpdateMatrixTimeout, Parameters.UpdateMatrixTimeout);
					break;

				case VideoChannelLastFrameWatchTimerState.Off:
					VideoChannelLastFrameWatchTimer.Change(Timeout.InfiniteTimeSpan, Timeout.InfiniteTimeSpan);
					break;
			}
		}


		private enum VideoChannelLastFrameWatchTimerState {
			On,
			Off
		}


		private void SetCyclicReconnectTimerState(CyclicReconnectTimerState state) {
			switch (state) {
				case CyclicReconnectTimerState.On:
					CyclicReconnectTimer.Change(Parameters.CyclicReconnectionTimeout, Parameters.CyclicReconnectionTimeout);
					break;

				case CyclicReconnectTimerState.Off:
					CyclicReconnectTimer.Change(Timeout.InfiniteTimeSpan, Timeout.InfiniteTimeSpan);
					break;
			}
		}


		/// <summary>
		/// Runs on the thread pool. With the default 10 s timeouts, a 10 s stall starts it, and the
		/// source is restarted every 10 s until a frame makes Difference fall below 10 s.
		/// </summary>
		private async void StartReconnect(object state) {
			ReconnectionIsWorking = true;

			while (Difference > Parameters.UpdateMatrixTimeout) {
				if (UserCancel) {
					break;
				}

				Reconnect();

				await Task.Delay(Parameters.ReconnectionTimeout).ConfigureAwait(false);
			}

			// Signal received and the rearmed timers follow only when the source is playing with
			// fresh frames; after a cancel the timers stay off until the channel starts or
			// parameters change.
			if (this.VideoChannelContext.ImageSource != null &&
				this.VideoChannelContext.ImageSource.State.Type == ImageSourceStateType.Play && Difference < Parameters.UpdateMatrixTimeout) {
				PublishSignalReceivedEvent();

				SetVideoChannelLastFrameWatchTimerState(VideoChannelLastFrameWatchTimerState.On);

				if (Parameters.CyclicReconnection) {
					SetCyclicReconnectTimerState(CyclicReconnectTimerState.On);
				}
			}

			ReconnectionIsWorking = false;
		}

		
		private void CyclicReconnect(object state) {
			if (!UserCyclicCancel) {
				Log.Info(VideoChannelContext.VideoChannelName + ": Reconnection began");
				Reconnect();
			}
		}


		private void Reconnect() {
			Verify.State.IsNotDisposed(this, IsDisposed);

			try {
				// Both state changes block until done; a failure is logged and swallowed so the
				// caller's retry loop goes on. The disposed check above is outside the try and is
				// not caught here.
				var imageSource = VideoChannelContext.ImageSource;

				imageSource.ChangeStateAsync(ImageSourceTargetState.Stop).Wait();
				imageSource.ChangeStateAsync(ImageSourceTargetState.Play).Wait();
			}
			catch (Exception e) {
				Log.Warn("Reconnect fail.", e);
			}
		}


		private void PublishSignalLostEvent() {
			try {
				// Reports the time of the last frame seen; handler exceptions that are not
				// critical are logged so the timer callback continues.
				OnSignalLost?.Invoke(new SignalLostEventArgs(LastFrameTimestamp));
			}
			catch (Exception e) when (!e.IsCritical()) {
				Log.Error("ReconnectionFeature.OnSignalLost() failed.", e);
			}
		}


		private void PublishSignalReceivedEvent() {
			try {
				OnSignalReceived?.Invoke();
			}
			catch (Exception e) when (!e.IsCritical()) {
				Log.Error("ReconnectionFeature.PublishSignalReceivedEvent() failed.", e);
			}
		}
		

		private void OnParametersChanged(object sender, EventArgs e) {
			// While a reconnection loop runs the timers are left alone, since the loop rearms them
			// when it ends; turning an option off disarms its timer at once.
			if (Parameters.CyclicReconnection && !ReconnectionIsWorking) {
				CyclicReconnectTimer.Change(Parameters.CyclicReconnectionTimeout, Parameters.CyclicReconnectionTimeout);
			}
			else if (!Parameters.CyclicReconnection) {
				SetCyclicReconnectTimerState(CyclicReconnectTimerState.Off);
			}

			if (Parameters.Reconnection && !ReconnectionIsWorking) {
				VideoChannelLastFrameWatchTimer.Change(Parameters.UpdateMatrixTimeout, Parameters.UpdateMatrixTimeout);
			}
			else if (!Parameters.Reconnection) {
				SetVideoChannelLastFrameWatchTimerState(VideoChannelLastFrameWatchTimerState.Off);
			}
		}


		private void OnVideoChannelStarted(object sender, EventArgs e) {
			// Starting the clock here gives a full UpdateMatrixTimeout before a stall can be
			// detected, and enables the watch check.
			LastFrameTimestamp = DateTime.Now;

			if (Parameters.Reconnection) {
				SetVideoChannelLastFrameWatchTimerState(VideoChannelLastFrameWatchTimerState.On);
			}

			if (Parameters.CyclicReconnection) {
				SetCyclicReconnectTimerState(CyclicReconnectTimerState.On);
			}
		}


		private void OnVideoChannelStopped(object sender, EventArgs e) {
			SetVideoChannelLastFrameWatchTimerState(VideoChannelLastFrameWatchTimerState.Off);
			SetCyclicReconnectTimerState(CyclicReconnectTimerState.Off);
		}


		private void OnVideoChannelLastFrameWatchTimer(object state) {
			if (!IsDisposed && LastFrameTimestamp != DateTime.MinValue) {
				if (Monitor.TryEnter(TimerSync)) {
					try {
						if (Difference > Parameters.UpdateMatrixTimeout && CanReconnect()) {
							// Both timers are stopped before reconnection is queued so neither
							// fires into a restarting source; StartReconnect rearms them.
							PublishSignalLostEvent();

							SetCyclicReconnectTimerState(CyclicReconnectTimerState.Off);
							SetVideoChannelLastFrameWatchTimerState(VideoChannelLastFrameWatchTimerState.Off);	

							ThreadPool.QueueUserWorkItem(StartReconnect);
						}
					}
					finally {
						Monitor.Exit(TimerSync);
					}
				}
			}
		}


		private void OnReconnectionCyclicTimerTick(object state) {
			if (!IsDisposed && Parameters.CyclicReconnection) {
				if (Monitor.TryEnter(TimerSync)) {
					try {
						if (CanCycleReconnect()) {
							// CyclicReconnect rechecks the channel state on the worker, since it
							// may change before the work item runs.
							ThreadPool.QueueUserWorkItem(CyclicReconnect);
						}
					}
					finally {
						Monitor.Exit(TimerSync);
					}
				}
			}
		}


		public string Name {
			get { return "ReconnectionFeature"; }
		}


		public void Load(IObjectStorageReader reader) {
			Configuration.Load(reader);
		}


		public void Save(IObjectStorageWriter writer) {
			Configuration.Save(writer);
		}


		public void SetDefaults() {
			Configuration.SetDefaults();
		}


		public void OnFrameReceived(IReadOnlyReference<ImageData> frameImageDataReference, IMetadataProvider frameMetadataProvider) {
			// Only the arrival time matters here; the frame itself is not used.
			LastFrameTimestamp = DateTime.Now;
		}


		public bool IsDisposed {
			get;
			private set;
		}


		public void Dispose() {
			// Unsubscribes from channel events and disposes the cyclic timer; IsDisposed also
			// makes later timer ticks do nothing.
			if (!IsDisposed) {

				VideoChannelContext.VideoChannelStarted -= OnVideoChannelStarted;
				VideoChannelContext.VideoChannelStopped -= OnVideoChannelStopped;

				CyclicReconnectTimer.Dispose();

				IsDisposed = true;
			}
		}
	}
}
