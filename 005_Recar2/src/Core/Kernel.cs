using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using Dalledor;
using Dalledor.AppUtility;
using Dalledor.AppUtility.Software;
using Dalledor.Diagnostics;
using Dalledor.Diagnostics.Logs;
using Dalledor.Framework;
using Dalledor.Imaging;
using Dalledor.Localization;
using Dalledor.Storage;
using Dalledor.Verify;
using Recar2.Algorithms;
using Recar2.Protection;

namespace Recar2.Core
{
	/// <summary>
	/// Provides working ability for the kernel.
	/// </summary>
	internal sealed class Kernel : IVideoChannelContainer, IDisposable
	{
		private static readonly ILog Log = LogManager.GetLog(typeof(Kernel));

		static Kernel()
		{
			// Localised strings from this assembly are registered once, before any Kernel is used.
			Locales.LoadFromAssembly(typeof(Kernel).Assembly);
		}

		#region Events

		public event EventHandler<MotionDetectedEventArgs> MotionDetected;
		public event EventHandler<RecognizedEventArgs> NumberRecognized;
		public event EventHandler<KernelStateChangedEventArgs> StateChanged;
		public event EventHandler Disposing;
		public event EventHandler Disposed;

		private void OnDisposing()
		{
			Disposing?.Invoke(this, EventArgs.Empty);
		}

		private void OnDisposed()
		{
			Disposed?.Invoke(this, EventArgs.Empty);
		}

		private void OnStateChanged(KernelStateChangedEventArgs e)
		{
			StateChanged?.Invoke(this, e);
		}

		#endregion

		#region Properties

		/// <summary>
		/// Determines how to process the incoming video data. Depends on license settings.
		/// </summary>
		public VideoChannelMode VideoChannelsMode { get; }

		/// <summary>
		/// Returns information about the models used in the work.
		/// </summary>
		public ModelsSettings ModelsSettings
		{
			get { return _modelsRepository.Settings; }
		}

		/// <summary>
		/// Returns information about the models used in the work. OpenVino format support.
		/// </summary>
		public OpenVinoModelsSettings OpenVinoModelsSettings
		{
			get { return _modelsRepository.OpenVinoModelsSettings; }
		}

		/// <summary>
		/// Returns whether advanced recognition mode is used.
		/// </summary>
		public bool AdvancedMode { get; set; }

		/// <summary>
		/// Returns whether the kernel is initialized.
		/// </summary>
		public bool IsInitialized { get; private set; }

		/// <summary>
		/// Returns whether the kernel is disposed.
		/// </summary>
		public bool IsDisposed { get; private set; }

		/// <summary>
		/// Kernel state variable.
		/// </summary>
		public KernelState State
		{
			get { return _state; }
			// The event fires only on a real change. Every caller sets State inside _stateLock, so
			// StateChanged handlers run while that lock is held.
			private set
			{
				if (_state != value)
				{
					KernelStateChangedEventArgs change = new KernelStateChangedEventArgs(_state, value);
					_state = value;
					OnStateChanged(change);
				}
			}
		}

		/// <summary>
		/// Returns the number of used recognition channels for processing images.
		/// </summary>
		public int ImageProcessChannelCount { get; }

		/// <summary>
		/// Returns the number of recognition channels used for processing video.
		/// </summary>
		public int VideoProcessChannelCount { get; }

		/// <summary>
		/// Returns the number of channels used for view only.
		/// </summary>
		public int VideoOnlyViewChannelCount { get; }

		/// <summary>
		/// Returns the number of channels for Parking monitoring
		/// </summary>
		public int ParkingMonitoringChannelCount { get; }

		/// <summary>
		/// Returns the used channels for recognition.
		/// </summary>
		public IReadOnlyList<VideoChannel> VideoChannels
		{
			// The wrapper reads the live list, so it reflects the Clear performed during Dispose.
			get { return _videoChannels.AsReadOnly(); }
		}

		/// <summary>
		/// Returns the used channel groups.
		/// </summary>
		public VideoChannelGroupsCollection VideoChannelGroups { get; }

		/// <summary>
		/// Returns video source manager.
		/// </summary>
		public VideoSourceManager VideoManager { get; }

		/// <summary>
		/// Configuration of the decision helper object to enable or disable different types of recognition helpers and corresponding bonus values.
		/// </summary>
		public DecisionHelperConfiguration DecisionHelperConfiguration { get; }

		/// <summary>
		/// Object for manipulation of the algoritms during run-time.
		/// </summary>
		public DecisionHelper DecisionHelper { get; }

		/// <summary>
		/// Returns the owner of the license.
		/// </summary>
		public string Owner
		{
			get { return _protectionService.GetOwner(); }
		}

		/// <summary>
		/// Returns trial period duration (if used).
		/// </summary>
		public TimeSpan TrialTimeLimit
		{
			get { return _protectionService.TrialTimeLimit; }
		}

		/// <summary>
		/// Returns remaining license time (available with some protection kind).
		/// </summary>
		public TimeSpan LicenseLeftTime
		{
			get { return _protectionService.LicenseLeftTime; }
		}

		/// <summary>
		/// Returns date how long software is able to use technical support
		/// (available with some protection kind).
		/// </summary>
		public DateTime TechSupportLimitDate
		{
			get { return _protectionService.TechSupportLimitDate; }
		}

		/// <summary>
		/// Returns software's update periods (available with some protection kind).
		/// </summary>
		public DateTime UpdatePeriodLimitDate
		{
			get { return _protectionService.UpdatePeriodLimitDate; }
		}

		internal LicenseConstraints LicenseConstraints
		{
			// This is null when the protection service is not a ProtectionService, or when that
			// service has no constraints.
			get { return (_protectionService as ProtectionService)?.LicenseConstraints; }
		}

		// FOR INTERNAL USE!!!
		internal IImageDataAllocator ImageDataAllocator
		{
			get { return _imageDataAllocatorReference.Value; }
		}

		// FOR INTERNAL USE!!!
		internal Reference<IImageDataAllocator> ImageDataAllocatorReference
		{
			get { return _imageDataAllocatorReference; }
		}

		[CanBeNull]
		private LicenseValidityWatcher LicenseValidityWatcher { get; }

		#endregion

		#region Fields

		private readonly List<VideoChannel> _videoChannels = new List<VideoChannel>();
		private readonly IProtectionService _protectionService;
		private IKernelWorkReporter _kernelWorkReporter;
		private readonly ModelsRepository _modelsRepository;
		private ILogSubsystemToken _logSubsystemToken;
		private readonly bool _ownsProtectionService;
		private readonly Reference<IImageDataAllocator> _imageDataAllocatorReference;
		/// <summary>
		/// Only the presence of a key matters; the stored bool is never read. A key marks an
		/// image-processing channel as busy for the length of one ProcessImage* call.
		/// </summary>
		private readonly ConcurrentDictionary<int, bool> _isBusyProcessImageChannel = new ConcurrentDictionary<int, bool>();
		private KernelState _state;
		private readonly object _stateLock = new object();
		private AsyncOperationContext _currentOperation;

		#endregion

		#region Constructors

		private static Reference<IImageDataAllocator> CreateImageDataAllocatorReference(IReadOnlyReference<IImageDataAllocator> customAllocatorReference)
		{
			Reference<IImageDataAllocator> imageDataAllocatorReference = new Reference<IImageDataAllocator>();
			// A caller-supplied allocator is used only when its reference holds a value. Otherwise
			// the default allocator source is used.
			if (customAllocatorReference != null && customAllocatorReference.HasValue)
			{
				customAllocatorReference.CopyTo(imageDataAllocatorReference);
			}
			else
			{
				imageDataAllocatorReference.ReferenceValue(Dalledor.Imaging.ImageDataAllocator.CreateValueSource());
			}

			return imageDataAllocatorReference;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="Kernel"/> class based on the specified license.
		/// </summary>
		/// <param name="parameters">Kernel initialization parameters.</param>
		/// <param name="logSubsystemToken"><see cref="ILogSubsystemToken"/> object that indicates that logging subsystem was initialized.</param>
		public Kernel(KernelInitializationParameters parameters, ILogSubsystemToken logSubsystemToken = null)
		{
			Argument.IsNotNull(parameters, nameof(parameters));

			try
			{
				AssemblyInfo info = new AssemblyInfo(parameters.VersionAssembly ?? typeof(Kernel).Assembly);

				if (parameters.UseIntegratedLogSubsystem && logSubsystemToken != null)
					_logSubsystemToken = logSubsystemToken;

				if (parameters.LogSystemInfo)
				{
					Log.InfoFormat("Starting {0}, {1} bit.", info.GetApplicationFullName(), Environment.Is64BitProcess ? "64" : "32");
					Log.InfoFormat("OS: {0}, {1}-bits. MS .NET Framework Runtime {2}.", Environment.OSVersion, Environment.Is64BitOperatingSystem ? "64" : "32", Environment.Version);
					Log.InfoFormat("CPU: {0}, Memory: {1}.", Hardware.Processor, Hardware.Memory);
				}

				if (!VCRedistChecker.IsInstalled(PlatformToolset.V14))
					Log.Error("Microsoft Visual C++ 2015 Redistributable is not installed!");

				// The kernel disposes the protection service only when it created the service
				// itself. A service passed in by the caller stays owned by the caller.
				_ownsProtectionService = (parameters.ProtectionService == null);
				_protectionService = parameters.ProtectionService
									?? new ProtectionService(new ProtectionServiceParameters
									{
										ProgramKind = parameters.ProgramKind,
										AllowRemoteDongles = parameters.AllowRemoteKeys,
										ProtectionActivateController = parameters.ProtectionActivateController,
										LicenseFileLocation = parameters.LicenseFileLocation
									});

				// MaxValue means no remaining-time limit, so nothing is logged. Other values are
				// truncated to whole days, for example 30.9 days is logged as 30.
				if (LicenseLeftTime != TimeSpan.MaxValue)
					Log.Info($"License remaining time: {(int)LicenseLeftTime.TotalDays} days.");

				_protectionService.ValidAllowDate();

				_imageDataAllocatorReference = CreateImageDataAllocatorReference(parameters.ImageDataAllocatorReference);

				// Определим, достаточно ли в возможностях hasp для запуска VideoChannel в качестве процессов
				// В случае слабой защиты / или низких системных требований необходимо будет запускать в качестве потоков
				VideoChannelsMode = VideoChannelMode.FastSpeed;
				if (_protectionService is ProtectionService protectionService)
				{
					LicenseConstraints constraints = protectionService.LicenseConstraints;

					if (constraints != null && constraints.IsFpsLimitEnabled && constraints.FpsLimit < 10.0)
						VideoChannelsMode = VideoChannelMode.SlowSpeed;
				}

				if (parameters.IsTablet)
				{
					VideoChannelsMode = VideoChannelMode.Tablet;
				}

				VideoChannelGroups = new VideoChannelGroupsCollection(this);
				VideoManager = new VideoSourceManager();

				Log.Info("Detecting models & stencils...");

				_modelsRepository = new ModelsRepository(_protectionService.GetDecoder(), new ProtectionServiceModelPrincipal(_protectionService),
					DirectoryNameGenerator.FromAssemblyLocation(typeof(Kernel).Assembly));

				_protectionService.DongleInserted += ProtectionServiceOnDongleInserted;
				_protectionService.DonglePulled += ProtectionServiceOnDonglePulled;

				VideoProcessChannelCount = _protectionService.GetVideoChannelsCount(ChannelIntend.VideoProcess, parameters.VideoProcessChannelCount);
				VideoOnlyViewChannelCount = _protectionService.GetVideoChannelsCount(ChannelIntend.VideoView, parameters.VideoOnlyViewChannelCount);
				ImageProcessChannelCount = _protectionService.GetVideoChannelsCount(ChannelIntend.ImageProcess, parameters.ImageProcessChannelCount);
				ParkingMonitoringChannelCount = _protectionService.GetVideoChannelsCount(ChannelIntend.ParkingMonitoring, parameters.ParkingMonitoringChannelCount);

				DecisionHelperConfiguration = new DecisionHelperConfiguration();
				DecisionHelper = new DecisionHelperFactory(DecisionHelperConfiguration, parameters.KnownPlatesListProvider).Create();

				CreateVideoChannels();
				CreateProcessUnits(parameters);

				// A zero or negative period turns off periodic license checks, and the watcher
				// stays null.
				if (parameters.LicenseValidityCheckPeriod > TimeSpan.Zero)
				{
					LicenseValidityWatcher = new LicenseValidityWatcher(_protectionService, parameters.LicenseValidityCheckPeriod, autoStart: true);
				}
			}
			catch (Exception error)
			{
				_imageDataAllocatorReference?.Dispose();

				if (_protectionService != null)
				{
					_protectionService.DongleInserted -= ProtectionServiceOnDongleInserted;
					_protectionService.DonglePulled -= ProtectionServiceOnDonglePulled;

					if (_ownsProtectionService)
						(_protectionService as IDisposable)?.Dispose();
				}

				VideoManager?.Dispose();

				foreach (VideoChannel videoChannel in VideoChannels)
					videoChannel.ProcessUnit?.Dispose();

				DecisionHelper?.Dispose();
				LicenseValidityWatcher?.Dispose();

				Log.Fatal("Kernel failed to load.", error);

				if (_logSubsystemToken != null)
				{
					_logSubsystemToken.Dispose();
					_logSubsystemToken = null;
				}

				// The bare throw rethrows the original exception with its stack trace after the
				// cleanup and the fatal log entry.
				throw;
			}
		}

		#endregion

		#region IDisposable Members

		/// <summary>
		/// Performs internal resources release.
		/// </summary>
		public void Dispose()
		{
			if (IsDisposed)
				return;

			AsyncOperationContext currentOperationContext = null;

			// The running operation is taken and cleared under the lock. After that,
			// InternalStartAsync and InternalStopAsync see that they are no longer current and do
			// not overwrite Disposing with Started or Stopped.
			lock (_stateLock)
			{
				switch (State)
				{
					case KernelState.Disposing:
					case KernelState.Disposed:
						return;
				}

				currentOperationContext = _currentOperation;
				_currentOperation = null;

				State = KernelState.Disposing;
			}

			// Если есть активная операция, принудительно отменяем её
			if (currentOperationContext != null)
			{
				currentOperationContext.TryCancel();

				try
				{
					// Ждем завершения отмененной операции
					currentOperationContext.Task.Wait();
				}
				catch
				{
					/* Операция была отменена */
				}
			}

			OnDisposing();

			if (_kernelWorkReporter != null)
			{
				_kernelWorkReporter.Dispose();
				_kernelWorkReporter = null;
			}

			if (_protectionService != null)
			{
				_protectionService.DongleInserted -= ProtectionServiceOnDongleInserted;
				_protectionService.DonglePulled -= ProtectionServiceOnDonglePulled;
			}

			try
			{
				// All channels are stopped, and the stops awaited, before they are deinitialised.
				// A cancelled or failed wait is ignored so that disposal continues.
				if (_videoChannels.Count > 0)
				{
					List<Task> tasks = new List<Task>(_videoChannels.Count);

					foreach (VideoChannel videoChannel in _videoChannels)
						tasks.Add(StopVideoChannelAsync(videoChannel));

					Task allTasks = Task.WhenAll(tasks);

					try
					{
						allTasks.Wait();
					}
					catch
					{
						/* Вылетаем, если была нажата на Cancel */
					}
				}

				// IsDisposed is set here so that the public methods reject calls during the rest
				// of the teardown. The finally block sets it again if an earlier step threw.
				IsDisposed = true;
				IsInitialized = false;

				foreach (VideoChannel videoChannel in VideoChannels)
					DeinitVideoChannel(videoChannel);

				_videoChannels.Clear();

				_imageDataAllocatorReference.Dispose();

				if (VideoManager != null)
				{
					try
					{
						VideoManager.Dispose();

					}
					catch (Exception error) when (!error.IsCritical())
					{
						Log.Error($"{VideoManager.GetType().Name}.Dispose() failed.", error);
					}
				}

				DecisionHelper?.Dispose();
				LicenseValidityWatcher?.Dispose();

				if (_ownsProtectionService)
					(_protectionService as IDisposable)?.Dispose();
			}
			catch (Exception error) when (!error.IsCritical())
			{
				Log.Error("Kernel.Dispose() failed.", error);
			}
			finally
			{
				// The log token is released last so that the errors logged above are still
				// written.
				if (_logSubsystemToken != null)
				{
					_logSubsystemToken.Dispose();
					_logSubsystemToken = null;
				}

				IsDisposed = true;
			}

			lock (_stateLock)
			{
				State = KernelState.Disposed;
			}

			OnDisposed();
		}

		#endregion

		/// <summary>
		/// Initializes this instance.
		/// </summary>
		public void Initialize(IKernelWorkReporter kernelWorkReporter = null)
		{
			Dalledor.Verify.State.IsFalse(IsInitialized, "Kernel is already initialized.");
			Dalledor.Verify.State.IsNotDisposed(this, IsDisposed);

			lock (_stateLock)
			{
				switch (State)
				{
					case KernelState.Initializing:
						throw new InvalidOperationException("Kernel is already initializing.");

					case KernelState.NotInitialized:
						State = KernelState.Initializing;
						break;

					case KernelState.Disposing:
					case KernelState.Disposed:
						throw new ObjectDisposedException("Kernel");

					default:
						throw new InvalidOperationException("Kernel is already initialized.");
				}
			}

			_kernelWorkReporter = kernelWorkReporter;
			// IsInitialized is set before models load, which is earlier than the state reaches
			// Stopped.
			IsInitialized = true;

			LoadModels();
			LoadOpenVinoModels();

			foreach (VideoChannel channel in VideoChannels)
				InitVideoChannel(channel);

			lock (_stateLock)
			{
				if (State != KernelState.Initializing)
					return;

				State = KernelState.Stopped;
			}
		}

		/// <summary>
		/// Returns, whether the video channel specified exists in the kernel.
		/// </summary>
		/// <param name="channelId">ID of the video channel to check.</param>
		public bool ChannelExists(Int32 channelId)
		{
			return _videoChannels.Exists((channel => channel.Id == channelId));
		}

		/// <summary>
		/// Returns video channel at the specified number.
		/// </summary>
		/// <param name="num">Number of the video channel to retrieve.</param>
		/// <exception cref="SourceAbsentException">The specified video channel does not exist in the system.</exception>
		public VideoChannel GetChannel(Int32 num)
		{
			// The existence check comes first, so an unknown id produces an argument error instead
			// of an exception from First.
			Argument.IsTrue(ChannelExists(num), nameof(num), "VideoChannel does not exist.");

			Dalledor.Verify.State.IsNotDisposed(this, IsDisposed);

			return VideoChannels.First(channel => channel.Id == num);
		}

		/// <summary>
		/// Starts asynchronously both recognition and video processing.
		/// </summary>
		/// <exception cref="InvalidOperationException">Kernel is not initialized.</exception>
		public Task StartAsync()
		{
			Dalledor.Verify.State.IsNotDisposed(this, IsDisposed);
			Dalledor.Verify.State.IsTrue(IsInitialized, "Kernel must be initialized first.");
			Dalledor.Verify.State.IsTrue(VideoChannels.Count > 0, "No video channels available.");

			_protectionService.ValidAllowDate();

			AsyncOperationContext startOperation = null;
			AsyncOperationContext stopOperation = null;

			lock (_stateLock)
			{
				switch (State)
				{
					// Repeated StartAsync calls during a start share the same task. Once the
					// kernel is Started they return an already completed task.
					case KernelState.Starting:
						return _currentOperation.Task;

					case KernelState.Started:
						return Task.FromResult<object>(null);

					case KernelState.Stopping:
						// Если запущена операция остановки начинаем перезапуск
						stopOperation = _currentOperation;
						// Starting while a stop is still running reuses the stop operation: the
						// new start operation waits for it in InternalStartAsync and runs only if
						// no later request has changed the state from Starting.
						goto case KernelState.Stopped; // Follow to next

					case KernelState.Stopped:
						_currentOperation = startOperation = new AsyncOperationContext();
						State = KernelState.Starting;
						break;

					case KernelState.NotInitialized:
					case KernelState.Initializing:
						throw new InvalidOperationException("Kernel must be initialized first.");

					case KernelState.Disposing:
					case KernelState.Disposed:
						throw new ObjectDisposedException("Kernel");
				}
			}

			InternalStartAsync(startOperation, stopOperation);
			return startOperation.Task;
		}

		/// <summary>
		/// This is async void, so callers observe it only through the operation's task. Channel
		/// failures are logged in StartVideoChannelAsync, so WhenAll here does not fault on them.
		/// </summary>
		private async void InternalStartAsync(AsyncOperationContext startOperation, AsyncOperationContext stopOperation)
		{
			if (stopOperation != null)
			{
				try
				{
					await stopOperation.Task.ConfigureAwait(false);
				}
				catch (OperationCanceledException)
				{
					/* Вылетаем, если была нажата на Cancel */
				}
				catch (Exception error) when (!error.IsCritical())
				{
					/* Ошибка может возникать только при запуске нескольких ProcessChannel,   */
					/* что необходимо для обработки остаточных кадров после остановки канала. */
				}

				lock (_stateLock)
				{
					// Действует только первый запрос на остановку
					if (State != KernelState.Starting)
					{
						startOperation.TryCancel();

						return;
					}
				}
			}

			List<Task> tasks = new List<Task>(_videoChannels.Count);

			// Channels that are already working are left alone, so a start that follows an
			// interrupted stop only restarts the channels that stopped.
			foreach (VideoChannel videoChannel in _videoChannels.Where(ch => !ch.IsWorking))
			{
				tasks.Add(StartVideoChannelAsync(videoChannel));
			}

			await Task.WhenAll(tasks).ConfigureAwait(false);

			lock (_stateLock)
			{
				// Операцию может отменить StopAsync() или Dispose()
				if (State == KernelState.Starting && ReferenceEquals(_currentOperation, startOperation))
				{
					_currentOperation = null;
					if (startOperation.TryComplete())
					{
						State = KernelState.Started;
					}
				}
				else
				{
					startOperation.TryCancel();
				}
			}
		}

		/// <summary>
		/// A channel that fails to start is logged and skipped. The kernel can still reach Started
		/// with that channel not working.
		/// </summary>
		private static async Task StartVideoChannelAsync(VideoChannel videoChannel)
		{
			try
			{
				await videoChannel.StartAsync().ConfigureAwait(false);
			}
			catch (Exception error) when (!error.IsCritical())
			{
				Log.Error($"VideoChannel {videoChannel.Id}: failed to start.", error);
			}
		}

		/// <summary>
		/// Stops asynchronously both recognition and video processing.
		/// </summary>
		public Task StopAsync()
		{
			Dalledor.Verify.State.IsNotDisposed(this, IsDisposed);

			AsyncOperationContext startOperation = null;
			AsyncOperationContext stopOperation = null;

			lock (_stateLock)
			{
				switch (State)
				{
					case KernelState.Starting:
						// Если запущена операция запуска, дожидаемся её завершения для остановки
						startOperation = _currentOperation;
						// Stopping while a start is still running waits for that start first, so
						// channels are never stopped in the middle of starting.
						goto case KernelState.Started; // Follow to next

					case KernelState.Started:
						_currentOperation = stopOperation = new AsyncOperationContext();
						State = KernelState.Stopping;
						break;

					// Repeated StopAsync calls during a stop share the same task. Once the kernel
					// is Stopped they return an already completed task.
					case KernelState.Stopping:
						return _currentOperation.Task;

					case KernelState.Stopped:
						return Task.FromResult<object>(null);

					case KernelState.NotInitialized:
					case KernelState.Initializing:
						throw new InvalidOperationException("Kernel is not initialized.");

					case KernelState.Disposing:
					case KernelState.Disposed:
						throw new ObjectDisposedException("Kernel");
				}
			}

			InternalStopAsync(startOperation, stopOperation);

			return stopOperation.Task;
		}

		/// <summary>
		/// This is async void, like InternalStartAsync. The result reaches callers only through
		/// stopOperation's task.
		/// </summary>
		private async void InternalStopAsync(AsyncOperationContext startOperation, AsyncOperationContext stopOperation)
		{
			if (startOperation != null)
			{
				try
				{
					await startOperation.Task.ConfigureAwait(false);
				}
				catch (OperationCanceledException)
				{
					/* Вылетаем, если была нажата на Cancel */
				}
				catch (Exception error) when (!error.IsCritical())
				{
				}

				lock (_stateLock)
				{
					// Действует только первый запрос на остановку
					if (State != KernelState.Stopping)
					{
						stopOperation?.TryCancel();

						return;
					}
				}
			}

			if (_videoChannels.Count > 0)
			{
				List<Task> tasks = new List<Task>(_videoChannels.Count);

				foreach (VideoChannel videoChannel in _videoChannels)
					tasks.Add(StopVideoChannelAsync(videoChannel));

				await Task.WhenAll(tasks).ConfigureAwait(false);
			}

			lock (_stateLock)
			{
				// Операцию может отменить StartAsync() или Dispose()
				if (State == KernelState.Stopping)
				{
					// Операцию может отменить StartAsync() или Dispose()
					if (stopOperation != null && ReferenceEquals(_currentOperation, stopOperation))
					{
						_currentOperation = null;
						if (stopOperation.TryComplete())
						{
							State = KernelState.Stopped;
						}
					}
				}
				else
				{
					stopOperation?.TryCancel();
				}
			}
		}

		private static async Task StopVideoChannelAsync(VideoChannel videoChannel)
		{
			try
			{
				await videoChannel.StopAsync().ConfigureAwait(false);
			}
			catch (Exception error) when (!error.IsCritical())
			{
				Log.Error($"VideoChannel {videoChannel.Id}: failed to stop.", error);
			}
		}

		/// <summary>
		/// Verify protection signature for recognition permission.
		/// </summary>
		/// <param name="signature">Plate signature.</param>
		public SignaturePermission VerifySignature(Signature signature)
		{
			return _protectionService.VerifySignature(signature);
		}

		/// <summary>
		/// Processes the image.
		/// </summary>
		/// <param name="matrix"><see cref="IMatrix"/> to process.</param>
		/// <param name="channelNum">Number of the channel for processing.</param>
		/// <param name="cancellationToken">Token than can be used for canceling processing.</param>
		public IDecisionsEnumerator ProcessImage(Matrix matrix, int channelNum, CancellationToken cancellationToken = default(CancellationToken))
		{
			Dalledor.Verify.State.IsNotDisposed(this, IsDisposed);
			Dalledor.Verify.State.IsTrue(IsInitialized, "Kernel is not initialized.");

			VideoChannel channel = GetChannel(channelNum);
			Argument.IsNotNull(channel.ProcessUnit, "ProcessUnit");
			Argument.IsTrue(channel.Intended == ChannelIntend.ImageProcess, nameof(channelNum), "Канал не предназначен для обработки изображений.");

			// Only one image at a time may be processed per channel. A second call on a busy
			// channel is rejected with an argument error instead of being queued.
			Argument.IsFalse(_isBusyProcessImageChannel.ContainsKey(channelNum), nameof(channelNum), "Канал занят обработкой изображения.");

			_protectionService.ValidAllowDate();

			// The busy mark is removed in finally as soon as the call returns or throws. It does
			// not cover later use of the returned result.
			_isBusyProcessImageChannel.AddOrUpdate(channelNum, false, (i, b) => b);

			try
			{
				return channel.ProcessUnit.ProcessImage(matrix, cancellationToken);
			}
			finally
			{
				_isBusyProcessImageChannel.TryRemove(channelNum, out bool _);
			}
		}

		/// <summary>
		/// Processes the image.
		/// </summary>
		/// <param name="matrix"><see cref="IMatrix"/> to process.</param>
		/// <param name="channelNum">Number of the channel for processing.</param>
		/// <param name="cancellationToken">Token than can be used for canceling processing.</param>
		public IEnumerable<PlateVariant> ProcessImageByVariants(Matrix matrix, int channelNum, CancellationToken cancellationToken = default(CancellationToken))
		{
			Dalledor.Verify.State.IsNotDisposed(this, IsDisposed);
			Dalledor.Verify.State.IsTrue(IsInitialized, "Kernel is not initialized.");

			VideoChannel channel = GetChannel(channelNum);
			Argument.IsNotNull(channel.ProcessUnit, "ProcessUnit");
			Argument.IsTrue(channel.Intended == ChannelIntend.ImageProcess, nameof(channelNum), "Канал не предназначен для обработки изображений.");

			Argument.IsFalse(_isBusyProcessImageChannel.ContainsKey(channelNum), nameof(channelNum), "Канал занят обработкой изображения.");

			_protectionService.ValidAllowDate();

			_isBusyProcessImageChannel.AddOrUpdate(channelNum, false, (i, b) => b);

			try
			{
				return channel.ProcessUnit.ProcessImageByVariants(matrix, cancellationToken);
			}
			finally
			{
				_isBusyProcessImageChannel.TryRemove(channelNum, out bool _);
			}
		}

		/// <summary>
		/// Processes the image.
		/// </summary>
		/// <param name="matrix"><see cref="IMatrix"/> to process.</param>
		/// <param name="channelNum">Number of the channel for processing.</param>
		/// <param name="cancellationToken">Token than can be used for canceling processing.</param>
		public VehicleData ProcessImageByVehicleData(Matrix matrix, int channelNum, CancellationToken cancellationToken = default(CancellationToken))
		{
			Dalledor.Verify.State.IsNotDisposed(this, IsDisposed);
			Dalledor.Verify.State.IsTrue(IsInitialized, "Kernel is not initialized.");

			VideoChannel channel = GetChannel(channelNum);
			Argument.IsNotNull(channel.ProcessUnit, "ProcessUnit");
			Argument.IsTrue(channel.Intended == ChannelIntend.ImageProcess, nameof(channelNum), "Канал не предназначен для обработки изображений.");

			Argument.IsFalse(_isBusyProcessImageChannel.ContainsKey(channelNum), nameof(channelNum), "Канал занят обработкой изображения.");

			_protectionService.ValidAllowDate();

			_isBusyProcessImageChannel.AddOrUpdate(channelNum, false, (i, b) => b);

			try
			{
				return channel.ProcessUnit.ClassifyVehicleType(matrix, cancellationToken);
			}
			finally
			{
				_isBusyProcessImageChannel.TryRemove(channelNum, out bool _);
			}
		}

		/// <summary>
		/// Processes the image.
		/// </summary>
		/// <param name="matrix"><see cref="IMatrix"/> to process.</param>
		/// <param name="channelNum">Number of the channel for processing.</param>
		/// <param name="cancellationToken">Token than can be used for canceling processing.</param>
		public SpecialTransportData ProcessImageBySpecialTransport(Matrix matrix, int channelNum,
			CancellationToken cancellationToken = default(CancellationToken))
		{
			Dalledor.Verify.State.IsNotDisposed(this, IsDisposed);
			Dalledor.Verify.State.IsTrue(IsInitialized, "Kernel is not initialized.");

			VideoChannel channel = GetChannel(channelNum);
			Argument.IsNotNull(channel.ProcessUnit, "ProcessUnit");
			Argument.IsTrue(channel.Intended == ChannelIntend.ImageProcess, nameof(channelNum), "Канал не предназначен для обработки изображений.");

			Argument.IsFalse(_isBusyProcessImageChannel.ContainsKey(channelNum), nameof(channelNum), "Канал занят обработкой изображения.");

			_protectionService.ValidAllowDate();

			_isBusyProcessImageChannel.AddOrUpdate(channelNum, false, (i, b) => b);
			try
			{
				return channel.ProcessUnit.ClassifySpecialTransport(matrix, cancellationToken);
			}
			finally
			{
				_isBusyProcessImageChannel.TryRemove(channelNum, out bool _);
			}
		}

		#region Load

		/// <summary>
		/// Saves the configuration to the specified XML writer.
		/// </summary>
		/// <param name="writer">The writer.</param>
		public void SaveConfiguration(IObjectStorageWriter writer)
		{
			Argument.IsNotNull(writer, nameof(writer));
			Dalledor.Verify.State.IsNotDisposed(this, IsDisposed);

			// Each section is written only when it has content. On load, LoadConfiguration treats
			// every absent section as optional.
			if (ModelsSettings.Models.Any())
			{
				IObjectStorageWriter modelSetWriter = writer.BeginChildObject("Models");
				ModelsSettings.Save(modelSetWriter);
				writer.EndChildObject(modelSetWriter);
			}

			// OpenVINO settings are written at the root level, matching how LoadConfiguration
			// reads them.
			OpenVinoModelsSettings?.Save(writer);

			if (DecisionHelper != null)
			{
				// Decisions
				IObjectStorageWriter decisionWriter = writer.BeginChildObject("Decisions");
				DecisionHelperConfiguration.Save(decisionWriter);
				writer.EndChildObject(decisionWriter);
			}

			if (VideoManager.VideoSources.Any())
			{
				IObjectStorageWriter managerWriter = writer.BeginChildObject("VideoSourceProviders");
				VideoManager.SaveConfiguration(managerWriter);
				writer.EndChildObject(managerWriter);
			}

			if (VideoChannelGroups.Count > 0)
			{
				IObjectStorageWriter groupsWriter = writer.BeginChildObject("VideoChannelGroups");
				VideoChannelGroups.SaveConfiguration(groupsWriter);
				writer.EndChildObject(groupsWriter);
			}

			if (_videoChannels.Count > 0)
			{
				IObjectStorageWriter channelsWriter = writer.BeginChildObject("VideoChannels");
				foreach (VideoChannel item in _videoChannels)
				{
					IObjectStorageWriter channelWriter = channelsWriter.BeginChildObject("VideoChannel");
					channelWriter.WriteAttribute("Id", item.Id);

					item.SaveConfiguration(channelWriter);
					channelsWriter.EndChildObject(channelWriter);
				}
				writer.EndChildObject(channelsWriter);
			}
		}

		/// <summary>
		/// Loads the configuration from the specified XML reader.
		/// </summary>
		/// <param name="reader">The reader.</param>
		public void LoadConfiguration(IObjectStorageReader reader)
		{
			Argument.IsNotNull(reader, nameof(reader));
			Dalledor.Verify.State.IsNotDisposed(this, IsDisposed);

			//Models
			IObjectStorageReader modelSetStorage = reader.TryGetChildStorage("Models");
			if (modelSetStorage != null)
			{
				ModelsSettings.Load(modelSetStorage);
				_modelsRepository.LoadModels();
			}

			OpenVinoModelsSettings?.Load(reader);
			_modelsRepository.LoadOpenVinoModels();

			// Decisions
			if (DecisionHelper != null)
			{
				IObjectStorageReader decisionsReader = reader.TryGetChildStorage("Decisions");
				if (decisionsReader != null)
					DecisionHelperConfiguration.Load(decisionsReader);
			}

			IObjectStorageReader sourcesManagerReader = reader.TryGetChildStorage("VideoSourceProviders");
			if (sourcesManagerReader != null)
				VideoManager.LoadConfiguration(sourcesManagerReader);

			IObjectStorageReader groupsReader = reader.TryGetChildStorage("VideoChannelGroups");
			if (groupsReader != null)
				VideoChannelGroups.LoadConfiguration(groupsReader);
			else
				VideoChannelGroups.Clear();

			IObjectStorageReader channelsReader = reader.TryGetChildStorage("VideoChannels");
			if (channelsReader != null)
			{
				foreach (IObjectStorageReader item in channelsReader.GetChildStorages())
				{
					Int32 videoChannelId = item.ReadAttribute<Int32>("Id");
					// Saved channel entries whose Id matches no existing channel are skipped. This
					// happens when the license now allows fewer channels than when the file was
					// saved.
					_videoChannels.FirstOrDefault(v => v.Id == videoChannelId)?.LoadConfiguration(item);
				}
			}
		}

		#endregion

		private void CreateVideoChannels()
		{
			// Channel ids are sequential across all kinds in this order: process, view, image,
			// parking. For example, with 2 process, 1 view and 1 image channel, the ids are 0–1, 2
			// and 3, and parking channels start at 4. Saved configuration refers to channels by
			// these ids.
			int channelId = 0;
			// Creating VideoProcess-channels.
			for (int i = 0; i < VideoProcessChannelCount; i++)
			{
				VideoChannel videoChannel = new VideoChannel(this, channelId++, ChannelIntend.VideoProcess, _protectionService.FpsLimit);
				_videoChannels.Add(videoChannel);
				videoChannel.SetVideoSource(VideoManager.DefaultVideoSource);

				Log.Debug($"Created VideoChannel #{videoChannel} [{videoChannel.Intended}].");
			}

			// Creating VideoOnly-channels.
			for (int i = 0; i < VideoOnlyViewChannelCount; i++)
			{
				// This type of channel does not get signatures and PlateStencilMatrix from the core,
				// so that raising the frame rate also does not make sense here.
				VideoChannel videoChannel = new VideoChannel(this, channelId++, ChannelIntend.VideoView, null);
				_videoChannels.Add(videoChannel);

				Log.Debug($"Created VideoChannel #{videoChannel} [{videoChannel.Intended}].");
			}

			// Creating ImageProcess-channels.
			for (int i = 0; i < ImageProcessChannelCount; i++)
			{
				VideoChannel imageChannel = new VideoChannel(this, channelId++, ChannelIntend.ImageProcess, null);
				_videoChannels.Add(imageChannel);
				imageChannel.SetVideoSource(VideoManager.DefaultVideoSource);

				Log.Debug($"Created VideoChannel #{imageChannel} [{imageChannel.Intended}].");
			}

			// Creating Parking monitor - channels (работают как VideoProcess, но передают информацию для работы parking monitoring).
			for (int i = 0; i < ParkingMonitoringChannelCount; i++)
			{
				// Parking channels are capped at a fixed 1.0 frame rate. Process channels use the
				// license FPS limit, and view and image channels have no cap.
				VideoChannel parkingChannel = new VideoChannel(this, channelId++, ChannelIntend.ParkingMonitoring, 1.0D);
				_videoChannels.Add(parkingChannel);
				parkingChannel.SetVideoSource(VideoManager.DefaultVideoSource);

				Log.Debug($"Created VideoChannel #{parkingChannel} [{parkingChannel.Intended}].");
			}
		}

		private void CreateProcessUnits(KernelInitializationParameters kernelInitializationParameters)
		{
			foreach (VideoChannel videoChannel in _videoChannels)
			{
				// VideoView channels get no process-unit factory, so they never recognise
				// anything.
				if (videoChannel.Intended == ChannelIntend.VideoProcess ||
					videoChannel.Intended == ChannelIntend.ImageProcess ||
					videoChannel.Intended == ChannelIntend.ParkingMonitoring)
				{
					Modifier.DecisionModifierBaseProvider decisionModifierBaseProvider =
					   new Modifier.DecisionModifierBaseProvider(_protectionService, videoChannel.ProcessUnitConfiguration);

					ProcessUnitInitParameters processUnitInitParameters = new ProcessUnitInitParameters(videoChannel)
					{
						Configuration = videoChannel.ProcessUnitConfiguration,
						DecisionHelper = DecisionHelper,
						ModelProvider = _modelsRepository,
						StencilWeightsProvider = _modelsRepository,
						OpenVinoModelsProvider = _modelsRepository,
						ModifierDecisionProvider = decisionModifierBaseProvider
					}; 

					// The Cyrillic flag is added on top of any flags the parameters already carry.
					if (kernelInitializationParameters.DenormalizeToCyrillic)
						processUnitInitParameters.Flags |= ProcessIxrinoUnitFlags.DenormalizeToCyrillic;

					videoChannel.ProcessUnitFactory = new ProcessUnitFactory(processUnitInitParameters);
				}
			}
		}

		private void InitVideoChannel(VideoChannel videoChannel)
		{
			// Channel events are forwarded only after Initialize. DeinitVideoChannel unsubscribes
			// the same handlers before the channel is deinitialised.
			videoChannel.MotionDetected += OnVideoChannelMotionDetected;
			videoChannel.NumberRecognized += OnVideoChannelNumberRecognized;
		}

		private void DeinitVideoChannel(VideoChannel videoChannel)
		{
			videoChannel.MotionDetected -= OnVideoChannelMotionDetected;
			videoChannel.NumberRecognized -= OnVideoChannelNumberRecognized;

			try
			{
				videoChannel.Deinit();
			}
			catch (Exception error) when (!error.IsCritical())
			{
				Log.Error($"Deinit failed {videoChannel}.", error);
			}
		}

		private void LoadModels()
		{
			// Non-critical model load failures surface as a ProtectionException with
			// LoadModelFail. Critical exceptions propagate unchanged.
			try
			{
				_modelsRepository.LoadModels();
			}
			catch (Exception error) when (!error.IsCritical())
			{
				throw new ProtectionException(ProtectionErrorCode.LoadModelFail, error);
			}
		}

		private void LoadOpenVinoModels()
		{
			try
			{
				_modelsRepository.LoadOpenVinoModels();
			}
			catch (Exception error) when (!error.IsCritical())
			{
				throw new ProtectionException(ProtectionErrorCode.LoadModelFail, error);
			}
		}

		#region Video channel event handlers

		/// <summary>
		/// Raise NumberRecognized event for external subscribers
		/// </summary>
		/// <param name="args">Recognized Event Arguments</param>
		internal void RaiseNumberRecognized(RecognizedEventArgs args)
		{
			try
			{
				// Subscriber exceptions are logged and swallowed so that a failing handler does
				// not propagate back into the channel that raised the event.
				NumberRecognized?.Invoke(this, args);
			}
			catch (Exception error) when (!error.IsCritical())
			{
				Log.Error("Kernel.RaiseNumberRecognized() failed.", error);
			}
		}

		/// <summary>
		/// Recognition is suspended on every channel, including view-only ones, until the dongle is
		/// detected again.
		/// </summary>
		private void ProtectionServiceOnDonglePulled(object sender, EventArgs args)
		{
			Log.Fatal("Missing protection dongle, deactivating recognition algorithms.");

			foreach (VideoChannel channel in VideoChannels)
			{
				channel.SuspendProcessing();
			}
		}

		private void ProtectionServiceOnDongleInserted(object sender, EventArgs args)
		{
			Log.Info("Protection dongle detected, re-activating recognition algorithms.");

			foreach (VideoChannel channel in VideoChannels)
			{
				channel.ResumeProcessing();
			}
		}

		/// <summary>
		/// Exceptions thrown by subscribers are logged and do not reach the raising VideoChannel.
		/// </summary>
		private void OnVideoChannelMotionDetected(object sender, MotionDetectedEventArgs args)
		{
			try
			{
				MotionDetected?.Invoke(this, args);
			}
			catch (Exception error) when (!error.IsCritical())
			{
				Log.Error("Kernel.VideoChannel_MotionDetected failed.", error);
			}
		}

		private void OnVideoChannelNumberRecognized(object sender, RecognizedEventArgs args)
		{
			try
			{
				NumberRecognized?.Invoke(this, args);
			}
			catch (Exception error) when (!error.IsCritical())
			{
				Log.Error("Event Kernel.VideoChannel_NumberRecognized failed.", error);
			}
		}

		#endregion

		/// <summary>
		/// This wraps one start or stop request. Only the first TryComplete or TryCancel takes
		/// effect, and later calls return false, so racing completions are harmless.
		/// </summary>
		private sealed class AsyncOperationContext
		{
			public AsyncOperationContext()
			{
				_tcs = new TaskCompletionSource<object>();
			}

			public bool TryComplete()
			{
				return _tcs.TrySetResult(null);
			}

			public bool TryCancel()
			{
				return _tcs.TrySetCanceled();
			}

			public Task Task
			{
				get { return _tcs.Task; }
			}

			private readonly TaskCompletionSource<object> _tcs;
		}
	}
}
