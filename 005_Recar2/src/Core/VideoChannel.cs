/*
 * Runs one video channel: frames from the current image source pass through an image receiver,
 * then an FPS limiter and a delay queue, and reach a recognition process unit whose motion and
 * recognition events the channel raises again as its own. Each transformed frame also goes to the
 * registered features. StartAsync and StopAsync change the source's capture state while starting
 * or stopping processing. SetVideoSource swaps sources and restarts capture if the channel was
 * running. SaveConfiguration and LoadConfiguration persist properties, source, limits, transforms,
 * process unit settings, features and linked channels. Deinit tears everything down in a fixed
 * order.
 */
using System;
using System.Threading.Tasks;
using Dalledor;
using Dalledor.AppServices;
using Dalledor.Diagnostics.Logs;
using Dalledor.Framework;
using Dalledor.Imaging;
using Dalledor.IPL;
using Dalledor.Localization;
using Dalledor.Primitives;
using Dalledor.Reflection;
using Dalledor.Storage;
using Dalledor.Video;

namespace Recar2.Core {
	/// <summary>
	/// Видеоканал.
	/// </summary>
	internal sealed class VideoChannel : IVideoChannel {
		/// <summary>
		/// Replaced as a whole rather than edited, so PropertiesChanged can fire on a reference
		/// change.
		/// </summary>
		private VideoChannelProperties _videoChannelProperties;
		private VideoChannelGroup _group;
		/// <summary>
		/// Takes raw frames from the image source's Images stream and applies the image transforms.
		/// It also supplies the colour mode, FPS counter, last frame size and transform parameters.
		/// </summary>
		private readonly VideoChannelImageReceiver _imageReceiver;
		private readonly VideoChannelVideoStreams _videoStreams;
		private readonly VideoChannelLinkedChannels _linkedChannels;
		/// <summary>
		/// Subscription to the receiver's transformed stream; Deinit disposes it before disposing
		/// the receiver.
		/// </summary>
		private IDisposable _imageSubscription;
		private VideoSourceInfo _videoSourceInfo;
		private IImageSource _imageSource;
		/// <summary>
		/// Thins transformed frames to ProcessingFpsLimit; its Images output is the input of the
		/// delay queue.
		/// </summary>
		private readonly FpsLimiter _fpsLimiter;
		private readonly DelayedVideoFrameQueue _delayedVideoStream;
		/// <summary>
		/// Kept equal to _fpsLimiter.Limit by the ProcessingFpsLimit setter.
		/// </summary>
		private double? _processingFpsLimit;
		[CanBeNull]
		private ProcessUnitFactory _processUnitFactory;
		private readonly IVideoChannelContext _videoChannelContext;
		/// <summary>
		/// Changes only through the SurveillanceOnly setter, and only while a ProcessUnit exists.
		/// </summary>
		private bool _surveillanceOnly;

		private static LocalizationScope LocalizationScope { get; }

		/// <summary>
		/// Runs once per type: builds the scope used as the prefix of localization keys and loads
		/// this assembly's locales.
		/// </summary>
		static VideoChannel() {
			LocalizationScope = new LocalizationScope("Recar2.Core.VideoChannel");
			Locales.LoadFromAssembly(typeof(VideoChannel).Assembly);
		}

		public event EventHandler<MotionDetectedEventArgs> MotionDetected;

		public event EventHandler<RecognizedEventArgs> NumberRecognized;

		public event EventHandler<SignalLostEventArgs> SignalLost;

		public event EventHandler SignalReceived;

		public event EventHandler ImageSourceChanged;

		private void OnImageSourceChanged(EventArgs e) {
			this.ImageSourceChanged?.Invoke(this, e);
		}

		public event EventHandler Started;

		private void OnStarted(EventArgs e) {
			this.Started?.Invoke(this, e);
		}

		public event EventHandler Stopped;

		private void OnStopped(EventArgs e) {
			this.Stopped?.Invoke(this, e);
		}

		public event EventHandler PropertiesChanged;

		private void OnPropertiesChanged(EventArgs e) {
			this.PropertiesChanged?.Invoke(this, e);
		}

		public event EventHandler GroupChanged;

		private void OnGroupChanged(EventArgs e) {
			this.GroupChanged?.Invoke(this, e);
		}

		/// <inheritdoc/>
		public int Id { get; }

		/// <inheritdoc/>
		public ILog Log { get; }

		/// <inheritdoc/>
		public string ChannelName {
			get {
				return _videoChannelProperties.ChannelName;
			}
			set {
				// A different name builds a new properties object with the same directions, so the
				// VideoChannelProperties setter sees a new reference and raises PropertiesChanged;
				// an equal name does nothing.
				if (_videoChannelProperties.ChannelName != value) {
					var directions = _videoChannelProperties.VehicleDirections;
					VideoChannelProperties = new VideoChannelProperties(value, directions);
				}
			}
		}

		/// <inheritdoc/>
		public VehicleDirections VehicleDirections => _videoChannelProperties.VehicleDirections;

		public VideoChannelProperties VideoChannelProperties {
			get => _videoChannelProperties;
			set {
				var channelProperties = _videoChannelProperties;
				// Compared by reference, so a new instance with equal content still raises
				// PropertiesChanged.
				if (!ReferenceEquals(channelProperties, value)) {
					_videoChannelProperties = value;
					OnPropertiesChanged(EventArgs.Empty);
				}
			}
		}

		/// <inheritdoc/>
		public string FullName {
			get {
				// Shows the 1-based number: Id 0 named "Gate" gives "Gate(1)".
				return $"{ChannelName}({Id + 1})";
			}
		}

		internal string LocalizedDefaultChannelName {
			get {
				// The key is the scope plus "DefaultChannelName"; with the fallback text, Id 2
				// gives "Camera 3".
				var localeString = Locale.Current.GetString(LocalizationScope + "DefaultChannelName", "Camera {0}");
				return string.Format(Locale.Current.Culture, localeString, Id + 1);
			}
		}

		/// <inheritdoc/>
		public VideoChannelColorMode ColorMode {
			get {
				return _imageReceiver.ColorMode;
			}
			set {
				_imageReceiver.ColorMode = value;
			}
		}

		/// <summary>
		/// Read from the kernel, so every channel of one kernel reports the same mode.
		/// </summary>
		public Recar2.Algorithms.VideoChannelMode Mode => Kernel.VideoChannelsMode;

		/// <inheritdoc/>
		public VideoChannelGroup Group {
			get {
				return _group;
			}
			set {
				// Null clears the group; a non-null group must belong to this channel's kernel and
				// must not be removed.
				if (value != null) {
					Verify.Argument.IsTrue(value.Kernel == this.Kernel, "value", "Группа должна принадлежать тому же ядру, что и видеоканал.");
					Verify.Argument.IsFalse(value.IsRemoved, "value", "Указанная группа была удалена.");
				}

				if (!ReferenceEquals(_group, value)) {
					_group = value;
					this.OnGroupChanged(EventArgs.Empty);
				}
			}
		}

		[CanBeNull]
		public IImageSource ImageSource {
			get {
				return _imageSource;
			}
			// Only SetVideoSource and Deinit assign this; ImageSourceChanged fires only when the
			// reference changes.
			private set {
				if (!ReferenceEquals(_imageSource, value)) {
					_imageSource = value;
					OnImageSourceChanged(EventArgs.Empty);
				}
			}
		}

		/// <inheritdoc/>
		public ChannelIntend Intended { get; }

		/// <inheritdoc/>
		public bool IsDisposed => Kernel.IsDisposed;

		/// <inheritdoc/>
		public ProcessUnitConfiguration ProcessUnitConfiguration { get; }

		/// <inheritdoc/>
		[NotNull]
		public IParametersSource<ImageTransformParameters> ImageTransformParametersSource {
			get {
				return _imageReceiver;
			}
		}

		/// <summary>
		/// Фабрика ProcessUnit.
		/// </summary>
		[CanBeNull]
		internal ProcessUnitFactory ProcessUnitFactory {
			get {
				return _processUnitFactory;
			}
			set {
				// A new factory detaches and deinitializes the old unit, then creates, attaches
				// and initializes a new one. Null leaves no unit. The new unit is not started
				// here.
				if (!ReferenceEquals(_processUnitFactory, value)) {
					_processUnitFactory = value;

					if (ProcessUnit != null) {
						DetachFromRecognitionUnit(ProcessUnit);
						ProcessUnit = null;
					}

					if (_processUnitFactory != null) {
						ProcessUnit = _processUnitFactory.Create();
						AttachToRecognitionUnit(ProcessUnit);
					}
				}
			}
		}

		[CanBeNull]
		public ProcessUnit ProcessUnit { get; private set; }

		/// <inheritdoc/>
		internal Size LastFrameSize {
			get {
				return _imageReceiver.LastFrameSize;
			}
		}

		public double? MaxProcessingFpsLimit { get; }

		/// <inheritdoc/>
		public TimeSpan ProcessingDelay {
			get {
				return _delayedVideoStream.Delay;
			}
			set {
				_delayedVideoStream.Delay = value;
			}
		}

		/// <inheritdoc/>
		public double? ProcessingFpsLimit {
			get {
				return _processingFpsLimit;
			}
			set {
				// When a maximum exists, the value must be non-null and at most the maximum: with
				// a maximum of 10, both 12 and null are rejected. Without a maximum, any value,
				// null included, is accepted.
				double? maxProcessingFpsLimit = this.MaxProcessingFpsLimit;
				if (maxProcessingFpsLimit != null) {
					Verify.Argument.IsInRange(value != null && value.Value <= maxProcessingFpsLimit.Value, "value", "Ограничение FPS должно быть меньше либо равно MaxProcessingFpsLimit.");
				}

				double? fpsLimit = _processingFpsLimit;
				var newValue = value;
				// Nullable comparison: null against 0 gives equal defaults but different nullness,
				// so the limit is still updated; only a real change reaches the limiter.
				if (!(fpsLimit.GetValueOrDefault() == newValue.GetValueOrDefault() && (fpsLimit != null) == (newValue != null))) {
					_processingFpsLimit = value;
					_fpsLimiter.Limit = value;
				}
			}
		}

		/// <inheritdoc/>
		[NotNull]
		public FpsCounter FpsCounter {
			get {
				return _imageReceiver.FpsCounter;
			}
		}

		/// <inheritdoc/>
		public VideoSourceInfo VideoSourceInfo {
			get {
				return _videoSourceInfo;
			}
			set {
				Verify.Argument.IsNotNull(value, "value");
				// A new reference goes through SetVideoSource, which creates a fresh image source
				// from the info's factory.
				if (!ReferenceEquals(_videoSourceInfo, value)) {
					SetVideoSource(value);
				}
			}
		}

		public bool IsWorking { get; private set; }

		/// <summary>
		/// Возвращает значение, показывающее, что обработка видеоканала запущена и в настоящий момент не приостановлена.
		/// </summary>
		public bool IsProcessing {
			get {
				var processUnit = ProcessUnit;
				// False when there is no unit, it is not started, or it is suspended, for example
				// in surveillance-only mode.
				return processUnit != null && processUnit.IsStarted && !processUnit.IsSuspended;
			}
		}

		/// <inheritdoc/>
		public bool SurveillanceOnly {
			get {
				// VideoView channels always report true, whatever the field holds.
				return _surveillanceOnly || Intended == ChannelIntend.VideoView;
			}
			set {
				// Нельзя делать видеоканал для просмотра камер, препятствующих распознаванию.
				if (Intended == ChannelIntend.VideoView) {
					return;
				}

				var processUnit = ProcessUnit;
				// Without a ProcessUnit the value is discarded. With one, the unit is suspended or
				// resumed at once.
				if (processUnit != null) {
					_surveillanceOnly = value;
					processUnit.IsSuspended = value;
					Log.Debug(value ? ChannelName + ": processing is deactivated." : ChannelName + ": processing is activated.");
				}
			}
		}

		/// <inheritdoc/>
		[NotNull]
		public IVideoChannelVideoStreams VideoStreams {
			get {
				return _videoStreams;
			}
		}

		/// <inheritdoc/>
		[NotNull]
		public IVideoChannelLinkedChannels LinkedChannels {
			get {
				return _linkedChannels;
			}
		}

		/// <inheritdoc/>
		public VideoChannelFeatures Features { get; }

		public VehicleDirectionName VehicleDirectionName { get; }

		/// <summary>
		/// Ядро.
		/// </summary>
		[NotNull]
		internal Kernel Kernel { get; }

		/// <summary>
		/// Инициализирует новый экземпляр класса.
		/// </summary>
		/// <param name="kernel">Ядро.</param>
		/// <param name="id">Идентификатор видеоканала.</param>
		internal VideoChannel(Kernel kernel, int id, ChannelIntend intended, double? maxProcessingFpsLimit = null) {
			Verify.Argument.IsNotNull(kernel, "kernel");

			// Any non-null argument makes both the maximum and the initial limit 10; null gives no
			// maximum and no initial limit.
			double? processingFpsLimit = maxProcessingFpsLimit != null ? 10d : (double?)null;

			Kernel = kernel;
			Id = id;
			this.Intended = intended;

			Log = Core.Utils.GetLogForChannel(id);

			_imageReceiver = new VideoChannelImageReceiver(kernel.ImageDataAllocator);
			// Every transformed frame goes to OnTransformedFrameReceived; the receiver has no
			// input until an image source is attached.
			_imageSubscription = _imageReceiver.TransformedVideoStream.Subscribe(this.OnTransformedFrameReceived);

			_fpsLimiter = new FpsLimiter(kernel.ImageDataAllocator) {
				Limit = processingFpsLimit
			};

			// The delay queue reads the limiter's output, so the delay applies to frames that have
			// already been thinned.
			_delayedVideoStream = new DelayedVideoFrameQueue(kernel.ImageDataAllocator) {
				Input = _fpsLimiter.Images
			};

			_videoStreams = new VideoChannelVideoStreams(_imageReceiver, _fpsLimiter, _delayedVideoStream);

			_linkedChannels = new VideoChannelLinkedChannels(this);

			ProcessUnitConfiguration = new ProcessUnitConfiguration(kernel.VideoChannelsMode);
			MaxProcessingFpsLimit = processingFpsLimit;
			_processingFpsLimit = processingFpsLimit;

			Features = new VideoChannelFeatures();

			// Only processing and parking channels get vehicle directions and a
			// VehicleDirectionName. For other intents both stay null, and the configuration code
			// skips their sections.
			if (intended == ChannelIntend.VideoProcess || intended == ChannelIntend.ParkingMonitoring) {
				_videoChannelProperties = new VideoChannelProperties(LocalizedDefaultChannelName, new VehicleDirections());
				VehicleDirectionName = new VehicleDirectionName();
			}
			else {
				_videoChannelProperties = new VideoChannelProperties(LocalizedDefaultChannelName, null);
			}

			// The context receives callbacks that raise SignalLost and SignalReceived with this
			// channel as sender; features built later share it.
			_videoChannelContext = CreateContext();

			// Each channel gets a reconnection feature built on the shared context.
			Features.Add(new ReconnectionFeature(_videoChannelContext));
		}

		/// <summary>
		/// The process unit is detached first so it stops taking frames. Features and the context
		/// follow, then the image source and linked channels. Last, the frame pipeline goes:
		/// subscription, receiver input, receiver and delay queue.
		/// </summary>
		internal void Deinit() {
			if (ProcessUnit != null) {
				DetachFromRecognitionUnit(ProcessUnit);
				ProcessUnit = null;
			}

			Features.Dispose();
			_videoChannelContext.Dispose();

			// The source is disposed only while a source info is set; Dispose failures are logged
			// unless critical.
			if (_videoSourceInfo != null) {
				if (ImageSource != null) {
					var disposable = ImageSource as IDisposable;
					if (disposable != null) {
						try {
							disposable.Dispose();
						}
						catch (Exception exception) when (!exception.IsCritical()) {
							Log.Error($"{disposable.GetType().Name}.Dispose() failed.", exception);
						}
					}
					ImageSource = null;
				}
				_videoSourceInfo = null;
			}

			_linkedChannels.Dispose();
			_imageSubscription.Dispose();
			_imageReceiver.Input = null;
			_imageReceiver.Dispose();
			_delayedVideoStream.Dispose();
		}

		public override string ToString() {
			return ChannelName;
		}

		private IVideoChannelContext CreateContext() {
			return new VideoChannelContext(this, e => {
				SignalLost?.Invoke(this, e);
			}, () => {
				SignalReceived?.Invoke(this, EventArgs.Empty);
			});
		}

		public void RegisterFeature(IVideoChannelFeature feature) {
			Verify.Argument.IsNotNull(feature, "feature");
			Features.Add(feature);
		}

		public void RegisterFeature(Func<IVideoChannelContext, IVideoChannelFeature> createFeature) {
			Verify.Argument.IsNotNull(createFeature, "createFeature");
			// The factory is called at once with the shared context, and its result is registered.
			Features.Add(createFeature(_videoChannelContext));
		}

		public void SetMotionState(bool state) {
			// Does nothing without a ProcessUnit.
			ProcessUnit?.SetMotionState(state);
		}

		public void SetMotionDetectMethod(MotionDetectMethod method) {
			var parameters = ProcessUnit?.Configuration?.Parameters;
			// Does nothing unless both the unit and its parameters exist; the value is set inside
			// the Modify context, which is disposed straight after.
			if (ProcessUnit != null && parameters != null) {
				using (var context = ProcessUnit.Configuration.Modify()) {
					context.SetValue<MotionDetectMethod>(p => p.MotionDetectMethod, method);
				}
			}
		}

		public MotionDetectMethod GetMotionDetectMethod() {
			// Returns the enum default when the unit, configuration or parameters are missing.
			return ProcessUnit?.Configuration?.Parameters?.MotionDetectMethod ?? default;
		}

		/// <inheritdoc/>
		public void SetVideoSource(VideoSourceInfo vstype) {
			Verify.Argument.IsNotNull(vstype, "vstype");
			// Each call creates a new image source, even for the same info. The two-argument
			// overload therefore sees a different source and replaces the current one.
			SetVideoSource(vstype, vstype.Factory.Create());
		}

		/// <inheritdoc/>
		public async Task StartAsync() {
			// A second start without a stop throws.
			Verify.State.IsFalse(IsWorking, "VideoChannel already started.");

			var imageSource = ImageSource;
			// Capture is started first but awaited only after processing has started, so the two
			// overlap. IsWorking and Started follow only after capture finishes. Capture failures
			// are logged, not thrown.
			var imageCaptureTask = (imageSource != null) ? StartImageCaptureAsync(imageSource) : null;

			StartProcessing();

			if (imageCaptureTask != null) {
				await imageCaptureTask.ConfigureAwait(continueOnCapturedContext: false);
			}

			IsWorking = true;
			this.OnStarted(EventArgs.Empty);
		}

		/// <inheritdoc/>
		public async Task StopAsync() {
			// Stopping a channel that is not working does nothing and raises no Stopped.
			if (!IsWorking) {
				return;
			}

			var imageSource = ImageSource;
			// Same overlap as StartAsync: capture stops while processing stops, and Stopped fires
			// only after both.
			var imageCaptureTask = (imageSource != null) ? StopImageCaptureAsync(imageSource) : null;

			StopProcessing();

			if (imageCaptureTask != null) {
				await imageCaptureTask.ConfigureAwait(continueOnCapturedContext: false);
			}

			IsWorking = false;
			this.OnStopped(EventArgs.Empty);
		}

		#region Обработка ошибок, строка состояния

		/// <summary>
		/// Handlers and the processing stream are connected before Initialize. If Initialize fails,
		/// the unit stays attached but uninitialized, and StartProcessing then logs a warning
		/// instead of starting it.
		/// </summary>
		private void AttachToRecognitionUnit(ProcessUnit processUnit) {
			processUnit.MotionDetected += this.OnMotionDetected;
			processUnit.NumberRecognized += this.OnNumberRecognized;
			processUnit.Images = _videoStreams.Processing;

			try {
				processUnit.Initialize();
			}
			catch (Exception exception) when (!exception.IsCritical()) {
				Log.Error($"{ProcessUnit}.Initialize() failed.", exception);
			}
		}

		private void DetachFromRecognitionUnit(ProcessUnit processUnit) {
			// The stream is cleared first so no more frames arrive; Deinit is called only on an
			// initialized unit.
			processUnit.Images = null;
			processUnit.MotionDetected -= this.OnMotionDetected;
			processUnit.NumberRecognized -= this.OnNumberRecognized;

			if (processUnit.IsInitialized) {
				try {
					processUnit.Deinit();
				}
				catch (Exception exception) when (!exception.IsCritical()) {
					Log.Error($"{processUnit.GetType().Name}.Deinit() failed.", exception);
				}
			}
		}

		private void AttachToImageSource(IImageSource imageSource) {
			_imageReceiver.Input = imageSource.Images;
		}

		/// <summary>
		/// async void: the caller does not wait. The receiver input is cleared synchronously, so
		/// old frames stop at once, while dismissal and disposal finish later. Any dismissal
		/// exception is logged, then disposal still runs.
		/// </summary>
		private async void DetachFromImageSource(IImageSource imageSource) {
			_imageReceiver.Input = null;

			try {
				await imageSource.ChangeStateAsync(ImageSourceTargetState.Dismissed).ConfigureAwait(continueOnCapturedContext: false);
			}
			catch (Exception exception) {
				Log.Error($"{imageSource.GetType().Name}.Close() failed.", exception);
			}

			var disposable = imageSource as IDisposable;
			if (disposable != null) {
				try {
					disposable.Dispose();
				}
				catch (Exception exception) when (!exception.IsCritical()) {
					Log.Error($"{imageSource.GetType().Name}.Dispose() failed.", exception);
				}
			}
		}

		/// <summary>
		/// async void: control returns to the caller at the first await, before capture on the new
		/// source has started. Passing the same info and source again does nothing.
		/// </summary>
		internal async void SetVideoSource(VideoSourceInfo videoSourceInfo, IImageSource imageSource) {
			if (ReferenceEquals(_videoSourceInfo, videoSourceInfo) && ReferenceEquals(ImageSource, imageSource)) {
				// Уже установлен указанный источник.
				return;
			}

			// The started state is read before the old source is detached, so capture on the new
			// source resumes only if the channel or its processing was already running.
			var isVideoChannelStarted = IsWorking || ProcessUnit?.IsStarted == true;
			// The old source is detached before the new one is assigned. The ImageSource setter
			// raises ImageSourceChanged.
			if (ImageSource != null) {
				DetachFromImageSource(ImageSource);
			}

			_videoSourceInfo = videoSourceInfo;
			ImageSource = imageSource;
			// A null source leaves the receiver without input.
			if (imageSource != null) {
				AttachToImageSource(imageSource);
				if (isVideoChannelStarted) {
					await StartImageCaptureAsync(imageSource).ConfigureAwait(continueOnCapturedContext: false);
				}
			}
		}

		private async Task StartImageCaptureAsync(IImageSource imageSource) {
			// Only a Configured source is moved to Capturing. RequireConfiguration and every other
			// state only log a warning. Cancellation is ignored.
			switch (imageSource.State.Type) {
				case ImageSourceStateType.RequireConfiguration:
					Log.Warn("Image source '" + imageSource.GetType().Name + "' on channel '" + FullName + "' required configuration.");
					break;
				case ImageSourceStateType.Configured:
					try {
						await imageSource.ChangeStateAsync(ImageSourceTargetState.Capturing).ConfigureAwait(continueOnCapturedContext: false);
					}
					catch (OperationCanceledException) {
						// nop
					}
					catch (Exception exception) when (!exception.IsCritical()) {
						Log.Error("Unable to start image source '" + imageSource.GetType().Name + "' on channel '" + FullName + "'.", exception);
					}
					break;
				default:
					Log.Warn($"Unable to start image source '{imageSource.GetType().Name}' on channel '{FullName}' (current state: {imageSource.State.Type}).");
					break;
			}
		}

		private async Task StopImageCaptureAsync(IImageSource imageSource) {
			var state = imageSource.State.Type;
			// Only capturing or faulted sources are dismissed; sources in other states are left as
			// they are.
			if (state == ImageSourceStateType.FaultClosed || state == ImageSourceStateType.FaultCapturing || state == ImageSourceStateType.Capturing) {
				try {
					await imageSource.ChangeStateAsync(ImageSourceTargetState.Dismissed).ConfigureAwait(continueOnCapturedContext: false);
					Log.Debug(ChannelName + ": video capturing stopped.");
				}
				catch (OperationCanceledException) {
					// nop
				}
				catch (Exception exception) when (!exception.IsCritical()) {
					Log.Error("Failed to stop image source '" + imageSource.GetType().Name + "' on channel '" + FullName + "'", exception);
				}
			}
		}

		private void StartProcessing() {
			// The limiter is reset on each start, even when no unit is ready.
			_fpsLimiter.Reset();
			var processUnit = ProcessUnit;
			if (processUnit != null && processUnit.IsInitialized) {
				// A surveillance-only channel starts its unit suspended, so it runs without
				// processing frames.
				ProcessUnit.IsSuspended = SurveillanceOnly;
				ProcessUnit.Start();
				Log.Debug(ChannelName + ": processing started.");
				Log.Debug(IsProcessing ? ChannelName + ": processing is activated." : ChannelName + ": processing is deactivated.");
			}
			else {
				Log.Warn("ProcessUnit is not ready on video channel '" + FullName + "', unable to start.");
			}
		}

		private void StopProcessing() {
			// Does nothing without a started unit; a failing Stop is logged, not thrown.
			if (ProcessUnit == null || !ProcessUnit.IsStarted) {
				return;
			}

			try {
				ProcessUnit.Stop();
				Log.Debug(ChannelName + ": processing stopped.");
			}
			catch (Exception exception) when (!exception.IsCritical()) {
				Log.Error(ProcessUnit.GetType().Name + ".Stop() failed.", exception);
			}
		}

		/// <summary>
		/// The unit is suspended without changing _surveillanceOnly. Resume honours that flag, so a
		/// surveillance-only channel stays suspended after ResumeProcessing.
		/// </summary>
		internal void SuspendProcessing() {
			if (ProcessUnit != null) {
				ProcessUnit.IsSuspended = true;
			}

			Log.Debug(ChannelName + ": processing suspended.");
		}

		internal void ResumeProcessing() {
			if (ProcessUnit != null && !SurveillanceOnly) {
				ProcessUnit.IsSuspended = false;
			}

			Log.Debug(ChannelName + ": processing resumed.");
		}

		#endregion
		
		#region Callbacks

		/// <summary>
		/// The frame goes to the limiter first. All features then see every transformed frame,
		/// whatever the FPS limit.
		/// </summary>
		private void OnTransformedFrameReceived(IReadOnlyReference<ImageData> frameImageDataReference, IMetadataProvider frameMetadataProvider) {
			_fpsLimiter.TryPushFrame(frameImageDataReference, frameMetadataProvider);

			Features.PreProcessVideoFrame(frameImageDataReference, frameMetadataProvider);
			Features.PostProcessVideoFrame(frameImageDataReference, frameMetadataProvider);
		}

		private void OnMotionDetected(object sender, MotionDetectedEventArgs args) {
			MotionDetected?.Invoke(this, args);
		}

		private void OnNumberRecognized(object sender, Recar2.ProcessUnit.DecisionEventArgs args) {
			// The decision is logged and passed to the image source if that source accepts
			// decisions; after that the channel's own event is raised.
			var decision = args.Decision.Value;
			Log.Info($"{this}: decision: {decision}, {decision.Timestamp:HH:mm:ss.ff}.");

			(ImageSource as IVSDecisionReceiver)?.ProcessDecison(decision);

			var numberRecognized = NumberRecognized;
			if (numberRecognized != null) {
				// Linked-channel frames are gathered only when there are handlers. They are
				// cleaned up in finally even if a handler throws, so handlers must not keep them
				// after the call.
				var beginningFrames = _linkedChannels.GetVideoFramesSnapshot();
				try {
					numberRecognized(this, new RecognizedEventArgs(this, args.Decision, beginningFrames, args.VehicleData, args.SpecialTransportResult));
				}
				finally {
					for (var i = 0; i < beginningFrames.Count; i++) {
						beginningFrames[i].Cleanup();
					}
				}
			}
		}

		#endregion

		#region Конфигурация

		internal void SaveConfiguration(IObjectStorageWriter writer) {
			Verify.Argument.IsNotNull<IObjectStorageWriter>(writer, "writer");

			VideoChannelProperties.Save(writer);
			// The property value is written, so VideoView channels always store true.
			writer.WriteParameter("SurveillanceOnly", "Value", SurveillanceOnly);
			writer.WriteParameter("ColorMode", "Value", this.ColorMode);

			// The group is stored by Id and omitted when there is none.
			if (Group != null) {
				writer.WriteParameter("Group", "Id", Group.Id);
			}

			if (VehicleDirectionName != null) {
				var channelVehicleDirectionNamesWriter = writer.BeginChildObject("VehicleDirectionNames");
				VehicleDirectionName.SaveConfiguration(channelVehicleDirectionNamesWriter);
				writer.EndChildObject(channelVehicleDirectionNamesWriter);
			}

			// The source type is stored by configuration name. The source's own settings are
			// written only if it exposes ISerializableConfiguration; with no source, an empty type
			// name is written.
			if (_videoSourceInfo != null) {
				writer.WriteParameter("VideoSourceType", "Value", _videoSourceInfo.ConfigurationName);
				_imageSource?.Services.Invoke<ISerializableConfiguration>(cfg => {
					var videoSourceWriter = writer.BeginChildObject("VideoSource");
					cfg.Save(videoSourceWriter);
					writer.EndChildObject(videoSourceWriter);
				});
			}
			else {
				writer.WriteParameter("VideoSourceType", "Value", string.Empty);
			}

			// A null limit is omitted, and loading treats a missing value as the default for the
			// channel's intent.
			if (ProcessingFpsLimit != null) {
				writer.WriteParameter("ProcessingFpsLimit", ProcessingFpsLimit);
			}

			writer.WriteParameter("ProcessingDelay", ProcessingDelay);

			var channelImageTransformSerializer = writer.BeginChildObject("ImageTransforms");
			ImageTransformParametersSerializer.Default.Save(_imageReceiver.Parameters, channelImageTransformSerializer);
			writer.EndChildObject(channelImageTransformSerializer);

			// The process unit section is written only while a unit exists.
			if (ProcessUnit != null) {
				var channelProcessUnitSerializer = writer.BeginChildObject("ProcessUnit");
				ProcessUnitConfiguration.Save(channelProcessUnitSerializer);
				writer.EndChildObject(channelProcessUnitSerializer);
			}

			Features.SaveConfiguration(writer);

			writer.WriteCollection("LinkedChannels", "LinkedChannel", LinkedChannels, (w, channel) => w.WriteAttribute("Id", channel.Id));
		}

		internal void LoadConfiguration(IObjectStorageReader reader) {
			Verify.Argument.IsNotNull(reader, "reader");

			// Properties are loaded in place, with the localized default name as the fallback.
			VideoChannelProperties.Load(reader, LocalizedDefaultChannelName);

			// The current value is the default. The setter ignores it without a ProcessUnit, so a
			// unit must exist for the loaded value to stick.
			SurveillanceOnly = reader.TryReadParameter("SurveillanceOnly", "Value", SurveillanceOnly);
			
			ColorMode = reader.TryReadParameter("ColorMode", "Value", VideoChannelColorMode.Auto);

			// Int32.MinValue marks a missing group and sets Group to null.
			var groupId = reader.TryReadParameter("Group", "Id", Int32.MinValue);
			Group = groupId != Int32.MinValue ? Kernel.VideoChannelGroups.FindById(groupId) : null;

			// Directions are loaded in place; a missing section resets them to defaults.
			if (VehicleDirections != null) {
				var regionSection = reader.TryGetChildStorage("VehicleDirections");
				if (regionSection != null) {
					VehicleDirections.LoadConfiguration(regionSection);
				}
				else {
					VehicleDirections.SetDefaults();
				}
			}
			if (VehicleDirectionName != null) {
				var regionNameSection = reader.TryGetChildStorage("VehicleDirectionNames");
				if (regionNameSection != null) {
					VehicleDirectionName.LoadConfiguration(regionNameSection);
				}
				else {
					VehicleDirectionName.SetDefaults();
				}
			}

			LoadVideoSourceConfiguration(reader);

			// -1 marks a missing value. Then parking channels get 0.25 and others get the maximum.
			// A stored 15 with a maximum of 10 is clamped to 10, and without a maximum the stored
			// value is used as is.
			var channelFpsLimit = reader.TryReadParameter("ProcessingFpsLimit", -1d);
			if (channelFpsLimit == -1d) {
				// Если видеоканал создан до загрузки этой настройки, то заполняем её defaults, а в parkingMonitor пишем значение по умолчанию
				ProcessingFpsLimit = (Intended != ChannelIntend.ParkingMonitoring) ? MaxProcessingFpsLimit : 0.25;
			}
			else {
				ProcessingFpsLimit = MaxProcessingFpsLimit != null ? Math.Min(channelFpsLimit, MaxProcessingFpsLimit.Value) : channelFpsLimit;
			}

			{
				// A missing delay becomes zero.
				ProcessingDelay = reader.TryReadParameter("ProcessingDelay", System.TimeSpan.Zero);
			}

			var channelImageTransformSection = reader.TryGetChildStorage("ImageTransforms");
			// A missing transforms section resets the receiver to the default parameters.
			_imageReceiver.Parameters = channelImageTransformSection != null ? ImageTransformParametersSerializer.Default.Load(channelImageTransformSection) : ImageTransformParameters.Defaults;

			if (ProcessUnit != null) {
				var channelProcessUnitSerializer = reader.TryGetChildStorage("ProcessUnit");
				if (channelProcessUnitSerializer != null) {
					ProcessUnitConfiguration.Load(channelProcessUnitSerializer);
				}
			}

			Features.LoadConfiguration(reader);

			// The list is rebuilt from stored Ids through the kernel, so every referenced channel
			// must already exist there.
			LinkedChannels.Clear();
			var linkedChannelsSection = reader.TryGetChildStorage("LinkedChannels");
			if (linkedChannelsSection != null) {
				foreach (var channelSection in linkedChannelsSection.GetChildStorages()) {
					var linkedChannelId = channelSection.ReadAttribute<Int32>("Id");
					LinkedChannels.Add(Kernel.GetChannel(linkedChannelId));
				}
			}
		}

		private void LoadVideoSourceConfiguration(IObjectStorageReader reader) {
			var videoSourceConfigName = reader.TryReadParameter("VideoSourceType", "Value", string.Empty);
			// An empty or unknown type name falls back to the default video source.
			var videoSourceInfo = Kernel.VideoManager.GetVideoSourceProvider(videoSourceConfigName) ?? Kernel.VideoManager.DefaultVideoSource;

			var videoSourceSection = reader.TryGetChildStorage("VideoSource");
			// A new source is created only when the provider changes; otherwise the current source
			// is reconfigured in place.
			var imageSource = !ReferenceEquals(_videoSourceInfo, videoSourceInfo) ? videoSourceInfo.Factory.Create() : ImageSource;
			if (imageSource != null) {
				// A source without ISerializableConfiguration is left as it is; one with it loads
				// the section, or takes defaults when the section is missing.
				imageSource.Services.Invoke<ISerializableConfiguration>(cfg => {
					if (videoSourceSection != null) {
						cfg.Load(videoSourceSection);
					}
					else {
						cfg.SetDefaults();
					}
				});
			}

			// When the provider did not change, the info and source references match, so this
			// returns at once and the current source keeps running with its new settings.
			SetVideoSource(videoSourceInfo, imageSource);
		}
		#endregion
	}
}
