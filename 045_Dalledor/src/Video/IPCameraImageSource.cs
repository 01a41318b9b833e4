/*
 * Captures frames from an HTTP camera in one of two ways: requesting one JPEG per cycle, or
 * parsing a multipart/x-mixed-replace MJPEG stream. Each frame is published to subscribers either
 * as compressed JPEG or converted to BGR24. Settings for address, script, stream type, timeout,
 * timestamps and credentials feed CreateRequest; while capture runs, changes to address, login,
 * password or camera type restart it, and BeginUpdate batches those restarts into one. StartAsync
 * installs a ThreadState whose background thread runs CaptureThreadProc, which picks the stream
 * kind each cycle and hands every frame to ProcessImageStream. The ThreadState state word lets
 * Stop end the loop, even when Stop is called from inside a frame handler.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.IO;
using System.Net;
using System.Net.Cache;
using System.Runtime.CompilerServices;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using Dalledor.AppServices;
using Dalledor.Diagnostics.Logs;
using Dalledor.Framework;
using Dalledor.Imaging;
using Dalledor.Imaging.Jpeg;
using Dalledor.Localization;
using Dalledor.Primitives;
using Dalledor.Setup;
using Dalledor.Setup.Controls;
using Dalledor.Setup.Settings;
using Dalledor.Storage;
using Dalledor.Verify;
using Dalledor.Video.Framework;
using Dalledor.Video.Interactive;
using Dalledor.Video.Services;


namespace Dalledor.Video
{
	/// <summary>
	///   Предоставляет возможность подключения к IP-камере через HTTP.
	/// </summary>
	public class IPCameraImageSource
		: ImageSource
		, IInteractiveVideoSource
	{
		#region Constants

		private const int DEFAULT_FPS = 25;

		// Максимальный размер буфера, необходимого для обработки потока.
		private const Int32 MJPEG_BUFFER_SIZE = 2 * 1024 * 1024; // 2Mb

		// Максимальный размер данных, запрашиваемых из потока за один заход.
		private const Int32 MJPEG_READ_SIZE = 1 * 1024;

		// с этого байта начинается описатель границы блоков данных
		private const Byte LF = 0x0A;

		// с этого байта начинается описатель границы блоков данных
		private const Byte CR = 0x0D;

		#endregion

		#region LocalizationScope

		private static LocalizationScope LocalizationScope { get; } = new LocalizationScope("Dalledor.Video.IPCameraSource");

		#endregion

		#region Static Fields

		/// <summary>
		/// No cache is used or filled, so every request reaches the camera and returns a current
		/// frame.
		/// </summary>
		private static readonly RequestCachePolicy DefaultCachePolicy = new RequestCachePolicy(RequestCacheLevel.NoCacheNoStore);

		protected static readonly ILog Log = Dalledor.Diagnostics.Logs.LogManager.GetLog(typeof(IPCameraImageSource));
		protected static readonly SettingCategory CategoryCamera = new SettingCategory("Camera", new LocalizedString(LocalizationScope + "Setup.CameraCategory"));
		protected static readonly SettingCategory CategoryAccess = new SettingCategory("Access", new LocalizedString(LocalizationScope + "Setup.AccessCategory"));

		/// <summary>
		/// Built once in the static constructor and returned by Description for every instance.
		/// </summary>
		[NotNull] internal static ImageSourceDescription SharedDescription;

		private static readonly Encoding ASCII_ENCODING = Encoding.ASCII;

		/// <summary>
		/// Separators that end an MJPEG part header: LF LF or CR LF CR LF. GetImageMjpg picks one
		/// by the byte that follows the first boundary it finds.
		/// </summary>
		private static readonly Byte[] _delimiter1 = new Byte[] { LF, LF };
		private static readonly Byte[] _delimiter2 = new Byte[] { CR, LF, CR, LF };

		#endregion

		#region Fields

		private readonly IDisposable _extensions;

		/// <summary>
		/// Set after an error image has been published. It keeps later MJPEG failures from raising
		/// SignalLost again until a response succeeds, and that success raises SignalAcquired.
		/// </summary>
		protected bool _errorImageRequest;

		/// <summary>
		/// The current capture thread. Start and Stop swap it with Interlocked.Exchange, so each
		/// old instance is stopped and disposed by exactly one caller.
		/// </summary>
		private ThreadState _threadState;

		protected readonly ISetting<string> _cameraAddress;
		protected readonly IRestrictedSetting<IPCameraType> _cameraType;
		protected readonly ISetting<string> _cameraImageScript;
		protected readonly IRestrictedSetting<StreamType> _streamType;
		protected ISetting<string> _cameraLogin;
		protected readonly ISetting<string> _cameraPassword;

		/// <summary>
		/// Null for the user-defined camera type. Otherwise it comes from the selected type and
		/// supplies Actions.
		/// </summary>
		private IpCameraBase _controller;
		/// <summary>
		/// The change handlers update this object in place, and this same instance is passed to
		/// GetController when a camera type is chosen.
		/// </summary>
		private readonly CameraConnectionData _connectionData;


		/// <summary>
		/// Non-null only inside a BeginUpdate scope; restart requests made meanwhile are recorded
		/// on the token and carried out when it is disposed.
		/// </summary>
		private RestartToken _restartToken;

		/// <summary>
		/// Reused for every frame: a value is referenced before publishing and released right
		/// after. The MJPEG buffer is used only by the capture thread.
		/// </summary>
		private readonly Reference<ImageData> _frameImageDataReference = new Reference<ImageData>();
		private readonly MetadataContainer _frameMetadata = new MetadataContainer();
		private readonly Byte[] _mjpgBuffer = new Byte[MJPEG_BUFFER_SIZE];

		#endregion

		#region Events

		public event EventHandler SignalLost;

		protected virtual void OnSignalLost(EventArgs e)
		{
			SignalLost?.Invoke(this, e);
		}

		public event EventHandler SignalAcquired;

		protected virtual void OnSignalAcquired(EventArgs e)
		{
			SignalAcquired?.Invoke(this, e);
		}

		#endregion

		#region Properties

		#region Urls

		public ISetting<string> CameraAddress => _cameraAddress;

		public ISetting<string> ImageScript => _cameraImageScript;

		#endregion

		#region Parameters

		#region ImageTimestampExtractor property

		[NotNull]
		private IImageTimestampExtractor ImageTimestampExtractor { get; }

		#endregion

		[UpDownSettingControl]
		public IntegerSetting Timeout { get; set; }

		public BooleanSetting IsCameraTimestamp { get; set; }

		public IntegerSetting TimestampCorrection { get; set; }

		public ISetting<string> Login => _cameraLogin;

		public ISetting<string> Password => _cameraPassword;

		#endregion

		#region Description

		[NotNull]
		public override ImageSourceDescription Description => SharedDescription;

		#endregion

		#region CameraType, StreamType

		public IRestrictedSetting<IPCameraType> CameraType => _cameraType;

		public IRestrictedSetting<StreamType> StreamType => _streamType;

		#endregion

		#region Controller

		/// <summary>
		/// ActionsChanged fires only when a different controller instance is assigned, so setting
		/// the same value again is silent.
		/// </summary>
		private IpCameraBase Controller
		{
			get => _controller;
			set
			{
				// It is assumed that during the execution of this method, the method `StartAsync` is not called.
				if (_controller != value)
				{
					_controller = value;
					OnActionsChanged(EventArgs.Empty);
				}
			}
		}

		#endregion

		#endregion

		#region Construction

		static IPCameraImageSource()
		{
			var descriptionBuilder = new ImageSourceDescriptionBuilder(typeof(IPCameraImageSource))
			{
				DisplayName = new LocalizedString("Dalledor.Video.IPCameraSourceProvider.Name", "IP-camera MJPEG/JPEG"),
				SupportedServices = new Type[]
				{
					typeof(IImageSourceServices),
					typeof(IImageSourceImages),
					typeof(ISerializableConfiguration),
					typeof(IConfigurationUI),
				},
			};
			SharedDescription = descriptionBuilder.Build();

			Locales.LoadFromAssembly(typeof(IPCameraImageSource).Assembly);
		}

		/// <summary>
		/// Services are published before the settings exist. The change handlers are attached last,
		/// so the default camera type does not run OnCameraTypeValueChanged during construction.
		/// </summary>
		public IPCameraImageSource(IReadOnlyReference<IImageDataAllocator> imageDataAllocator = null, params IImageSourceExtension<IPCameraImageSource>[] extensions)
			: base(imageDataAllocator)
		{
			ImageTimestampExtractor = new WicImageTimestampExtractor();
			State = ImageSourceState.Closed;

			_services.PublishService<IImageSourceServices>(_services);
			_services.PublishService<IImageSourceImages>(_subscriptions);
			_services.PublishService<ISerializableConfiguration>(new ConfigurationImpl(this));
			// The factory builds a new setup control on each request, bound to the current
			// settings.
			_services.PublishService<IConfigurationUI>(new ConfigurationUI(() => new SettingsSetupControl(GetSettings()) { Text = Locale.Current.GetString("Dalledor.Video.IPCameraSourceProvider.SetupControlTitle") }));

			_extensions = _services.EnableExtensions(this, extensions);

			var scope = new LocalizationScope(LocalizationScope + "Setup");
			_cameraAddress = new StringSetting(new StringSettingMetadata { Name = "CameraAddress", DisplayNameSource = new LocalizedString(scope + "CameraAddress"), Category = CategoryCamera, DefaultValue = "127.0.0.1" });
			_cameraType = new ObjectSetting<IPCameraType>(new RestrictedSettingMetadata<IPCameraType> { Name = "CameraType", DisplayNameSource = new LocalizedString(scope + "CameraType"), Category = CategoryCamera, DefaultValue = IPCameraType.UserDefined, ValidValues = IPCameraType.Types });
			_cameraImageScript = new StringSetting(new StringSettingMetadata { Name = "CameraImageScript", DisplayNameSource = new LocalizedString(scope + "CameraImageScript"), Category = CategoryCamera, DefaultValue = "jpeg.cgi" });
			_streamType = new EnumSetting<StreamType>(new RestrictedSettingMetadata<StreamType> { Name = "StreamType", DisplayNameSource = new LocalizedString(scope + "StreamType"), Category = CategoryCamera, DefaultValue = Video.StreamType.Auto });
			// Milliseconds, used both for the request timeout and for the MJPEG read timeout;
			// allowed range is 100 to 10000, default 1000.
			Timeout = new IntegerSetting(new IntervalSettingMetadata<int> { Name = "CameraTimeout", DisplayNameSource = new LocalizedString(scope + "CameraTimeout"), Category = CategoryCamera, FormatString = "", MinimumValue = 100, MaximumValue = 10000, DefaultValue = 1000, Step=1 })
				{ SettingControlOptions=TrackBarAndUpDownSettingControl<int>.CreateSettingControlOptions() };
			IsCameraTimestamp = new BooleanSetting(new SettingMetadata<bool> { Name = "IsCameraTimestamp", DisplayNameSource = new LocalizedString(scope + "IsCameraTimestamp"), Category = CategoryCamera, FormatString = "", DefaultValue = false });
			// Milliseconds added to a timestamp read from the image in UpdateTimestamp; range
			// -9999 to 9999.
			TimestampCorrection = new IntegerSetting(new IntervalSettingMetadata<int> { Name = "TimestampCorrection", DisplayNameSource = new LocalizedString(scope + "TimestampCorrection"), Category = CategoryCamera, FormatString = "", MinimumValue = -9999, MaximumValue = 9999, DefaultValue = 0, Step=1 });


			_cameraLogin = new StringSetting(new StringSettingMetadata { Name = "CameraLogin", DisplayNameSource = new LocalizedString(scope + "CameraLogin"), Category = CategoryAccess, DefaultValue = string.Empty });
			_cameraPassword = new StringSetting(new StringSettingMetadata { Name = "CameraPassword", DisplayNameSource = new LocalizedString(scope + "CameraPassword"), Category = CategoryAccess, DefaultValue = string.Empty });

			// enable watching setting changes
			_cameraImageScript.SettingControlOptions.WatchSettingChanges =
			_streamType.SettingControlOptions.WatchSettingChanges = true;

			// Snapshot of the current values; from here on the change handlers keep it in sync.
			// Only the address handler trims.
			_connectionData = new CameraConnectionData(_cameraAddress.Value, _cameraLogin.Value, _cameraPassword.Value);

			var timestampCorrectionOptions = UpDownSettingControl<int>.CreateSettingControlOptions();
			timestampCorrectionOptions.Width = 150;
			TimestampCorrection.SettingControlOptions = timestampCorrectionOptions;

			SubscribeToEvents();
		}

		/// <summary>
		/// Disposing the thread state closes its exit handle, so the capture loop ends when its
		/// next wait on that handle throws ObjectDisposedException.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (!IsDisposed)
			{
				_extensions.Dispose();
				UnsubscribeFromEvents();
				_threadState?.Dispose();
			}
			base.Dispose(disposing);
		}

		#endregion

		#region Methods

		/// <summary>
		/// The same sequence serves the setup control, saving, loading and resetting to defaults.
		/// </summary>
		public virtual IEnumerable<ISetting> GetSettings()
		{
			yield return CameraAddress;
			yield return _cameraType;
			yield return ImageScript;
			yield return _streamType;
			yield return Timeout;
			yield return IsCameraTimestamp;
			yield return TimestampCorrection;
			yield return Login;
			yield return Password;
		}

		[NotNull]
		protected virtual HttpWebRequest CreateRequest()
		{
			// The address is put right after the scheme and the script after a single slash, so a
			// port can go in the address and a query in the script.
			var request = (HttpWebRequest)WebRequest.Create(string.Format(CultureInfo.InvariantCulture, "http://{0}/{1}", _cameraAddress.Value, _cameraImageScript.Value));
			request.CachePolicy = DefaultCachePolicy;
			request.Timeout = Timeout.Value;
			request.Proxy = null; // to avoid asking WPAD
			// This is set on the ServicePoint shared by requests to the same host, not only on
			// this request.
			request.ServicePoint.Expect100Continue = false;

			ApplyAccessCredentials(request);

			return request;
		}

		/// <summary>
		/// Hook for subclasses: returning true drops a JPEG response before its body is read, and
		/// the cycle still proceeds.
		/// </summary>
		protected virtual bool SkipResponse(WebResponse response)
		{
			return false;
		}

		/// <summary>
		/// Hook for subclasses: the stream is seekable here; returning true drops the frame before
		/// it is decoded.
		/// </summary>
		protected virtual bool SkipFrame(Stream stream)
		{
			return false;
		}

		/// <summary>
		/// Runs only when IsCameraTimestamp is on. If the extractor finds no time, the arrival time
		/// stays. Example: an embedded time T with correction -200 gives T minus 0.2 seconds.
		/// </summary>
		protected virtual void UpdateTimestamp(Stream stream, ref DateTimeOffset timestamp)
		{
			if (ImageTimestampExtractor.TryGetImageTimestamp(stream, out var dt))
				timestamp = dt.AddMilliseconds(TimestampCorrection.Value);
		}

		/// <summary>
		/// Null becomes an empty host, and surrounding spaces are removed.
		/// </summary>
		protected virtual void OnCameraAddressValueChanged(object sender, ValueChangedEventArgs<string> e)
		{
			// Update.
			_connectionData.Host = e.NewValue?.Trim() ?? string.Empty;

			// Restart is required.
			OnRestartRequired();
		}

		protected virtual void OnCameraLoginValueChanged(object? sender, ValueChangedEventArgs<string> e)
		{
			// Update.
			_connectionData.Login = e.NewValue;

			// Restart is required.
			OnRestartRequired();
		}

		protected virtual void OnCameraPasswordValueChanged(object? sender, ValueChangedEventArgs<string> e)
		{
			// Update.
			_connectionData.Password = e.NewValue;

			// Restart is required.
			OnRestartRequired();
		}

		/// <summary>
		/// A preset type unlocks script and stream type so they can be written, copies the preset
		/// values, then locks them again. UserDefined only unlocks them and drops the controller.
		/// </summary>
		protected virtual void OnCameraTypeValueChanged(object? sender, ValueChangedEventArgs<IPCameraType> e)
		{
			if (e.NewValue == IPCameraType.UserDefined)
			{
				_cameraImageScript.ReadOnly = false;
				_streamType.ReadOnly = false;

				Controller = null;
			}
			else
			{
				// Update.
				_cameraImageScript.ReadOnly = false;
				_streamType.ReadOnly = false;

				_cameraImageScript.Value = e.NewValue.ImageScript;
				_streamType.Value = e.NewValue.StreamType;

				_cameraImageScript.ReadOnly = true;
				_streamType.ReadOnly = true;

				Controller = e.NewValue?.GetController(_connectionData);
			}

			// Restart is required.
			OnRestartRequired();
		}

		/// <summary>
		/// Shows a modal dialog on the live settings, so edits reach the change handlers (and may
		/// restart capture) while it is open.
		/// </summary>
		public DialogResult Setup(IWin32Window? owner = null)
		{
			using (var form = new SingleControlSetupForm(new SettingsSetupControl(GetSettings())))
			{
				return owner is not null ? form.ShowDialog(owner) : form.ShowDialog();
			}
		}

		public override string ToString()
		{
			if (!string.IsNullOrEmpty(_cameraAddress.Value))
				return string.Format(Locale.Current.GetString(LocalizationScope + "NameWithUrl"), _cameraAddress.Value);

			return Locale.Current.GetString(LocalizationScope + "Name");
		}

		/// <summary>
		/// Returns an already completed task because starting only launches the capture thread.
		/// </summary>
		protected override Task StartAsync(CancellationToken cancellationToken)
		{
			OnStarting();

			Start();

			// Завершим синхронно.
			return Task.FromResult(false);
		}

		protected override Task StopAsync()
		{
			OnStopping();

			Stop();

			// Завершим синхронно.
			return Task.FromResult(false);
		}

		protected virtual void OnStarting()
		{
		}

		protected virtual void OnStopping()
		{
		}

		/// <summary>
		/// The new state is installed first. The old thread is then asked to stop and waited on
		/// before the new one starts, so a restart does not overlap two capture loops.
		/// </summary>
		private void Start()
		{
			var threadState = new ThreadState(CaptureThreadProc);

			var oldThreadState = Interlocked.Exchange(ref _threadState, threadState);
			if (oldThreadState is not null)
			{
				oldThreadState.Stop();
				oldThreadState.Dispose();
			}

			threadState.Start();
		}

		/// <summary>
		/// State moves to Closing and then Closed only when a capture thread was actually running.
		/// </summary>
		private void Stop()
		{
			var threadState = Interlocked.Exchange(ref _threadState, null);
			if (threadState is not null)
			{
				State = ImageSourceState.Closing;

				threadState.Stop();
				threadState.Dispose();

				State = ImageSourceState.Closed;
			}
		}

		private void SubscribeToEvents()
		{
			_cameraAddress.ValueChanged += OnCameraAddressValueChanged;
			_cameraLogin.ValueChanged += OnCameraLoginValueChanged;
			_cameraPassword.ValueChanged += OnCameraPasswordValueChanged;
			_cameraType.ValueChanged += OnCameraTypeValueChanged;
		}

		protected virtual void UnsubscribeFromEvents()
		{
			_cameraAddress.ValueChanged -= OnCameraAddressValueChanged;
			_cameraLogin.ValueChanged -= OnCameraLoginValueChanged;
			_cameraPassword.ValueChanged -= OnCameraPasswordValueChanged;
			_cameraType.ValueChanged -= OnCameraTypeValueChanged;
		}

		/// <summary>
		/// Called on every capture cycle, so a new stream type takes effect on the next cycle
		/// without a restart.
		/// </summary>
		private StreamType GetStreamType()
		{
			var streamType = _streamType.Value;
			if (streamType == Video.StreamType.Auto)
				streamType = AutodetectStreamType();

			return streamType;
		}

		/// <summary>
		/// Case-insensitive. "video.mjpg" gives MJPG and "jpeg.cgi" gives JPG, while "mjpg" alone
		/// (4 characters, not more than 4) also gives JPG.
		/// </summary>
		protected virtual StreamType AutodetectStreamType()
		{
			var ipCameraImageScript = _cameraImageScript.Value;

			if (ipCameraImageScript.Length > 4)
			{
				// IndexOf(..., StringComparison) since .NET Framework 2.0
				if (ipCameraImageScript.IndexOf("mjpg", 0, StringComparison.OrdinalIgnoreCase) >= 0)
					return Video.StreamType.MJPG;
			}

			return Video.StreamType.JPG;
		}

		/// <summary>
		/// Paces cycles to about 40 ms: each wait is 40 minus the previous cycle's duration. A 15
		/// ms cycle leads to a 25 ms wait; 40 ms or more leads to no wait. In MJPEG mode one cycle
		/// lasts for a whole connection, so the pacing applies between reconnects.
		/// </summary>
		private void CaptureThreadProc(object args)
		{
			var threadState = (ThreadState)args;
			var stopwatch = new Stopwatch();

			try
			{
				var timeOut = 0;
				while (true)
				{
					try
					{
						// The loop ends when the exit handle is signalled or already disposed.
						if (threadState.ExitWaitHandle.WaitOne(40 - timeOut, false)==true) return;
					}
					catch (ObjectDisposedException)
					{
						return;
					}

					stopwatch.Restart();

					RetCode retCode;
					var streamType = GetStreamType();
					switch (streamType)
					{
						case Video.StreamType.JPG:
							try
							{
								retCode = GetImageJpeg(threadState);
							}
							catch (Exception exc) when(!exc.IsCritical())
							{
								Log.Error("Failed to receive JPG-image from camera.", exc);
								retCode = RetCode.Proceed;
							}
							break;
						case Video.StreamType.MJPG:
							try
							{
								retCode = GetImageMjpg(threadState);
							}
							catch (Exception exc) when (!exc.IsCritical())
							{
								Log.Error("Failed to get image from MJPG-stream.", exc);
								retCode = RetCode.Proceed;
							}
							break;
						default:
							retCode = RetCode.Proceed;
							break;
					}

					if (retCode == RetCode.Abort)
						break;

					stopwatch.Stop();

					// Вычислим затраченное время.
					var elapsed = stopwatch.ElapsedMilliseconds;
					// A negative reading or one above 40 ms is treated as 40, which makes the next
					// wait zero.
					timeOut = elapsed is > (-1) and <= 40 ? (int)elapsed : 40;
				}
			}
			catch (ThreadInterruptedException)
			{
			}
			catch (ThreadAbortException)
			{
			}
		}

		/// <summary>
		/// Credentials are attached only for a non-blank login and a non-null password; an empty
		/// password is accepted.
		/// </summary>
		protected void ApplyAccessCredentials(WebRequest request)
		{
			var login = _cameraLogin.Value;
			var password = _cameraPassword.Value;
			if (!String.IsNullOrWhiteSpace(login) && password != null)
				request.Credentials = new NetworkCredential(login, password);
		}

		/// <summary>
		/// A seekable stream, such as the MemoryStream over the MJPEG buffer, is returned unchanged
		/// at its current position; only HTTP response bodies are copied.
		/// </summary>
		private static Stream MakeSeekableStream(ThreadState threadState, Stream stream)
		{
			if (stream.CanSeek)
				return stream;

			// Non-seekable responses are copied into a per-thread stream reused across frames;
			// it is emptied first, so no bytes of an earlier frame remain.
			var result = threadState.FrameCache;
			result.SetLength(0);
			stream.CopyTo(result);
			result.Position = 0;
			return result;
		}

		/// <summary>
		/// The array is sized from Length and filled from the current position, so the stream must
		/// start at position 0. Both stream kinds produced by MakeSeekableStream meet this.
		/// </summary>
		private static Byte[] ReadStreamToEnd(Stream stream)
		{
			var offset = 0;
			var count = (Int32)stream.Length;

			var buffer = new Byte[count];
			while (count > 0)
			{
				var iterReaded = stream.Read(buffer, offset, count);
				offset += iterReaded;
				count -= iterReaded;
			}
			return buffer;
		}

		/// <summary>
		/// Returns Abort when no allocator is available or the user-code guard fails, which ends
		/// the capture loop. Every other case returns Proceed, including frames skipped for lack of
		/// subscribers or failed allocation.
		/// </summary>
		protected RetCode ProcessImageStream(ThreadState threadState, Stream stream, DateTimeOffset timestamp)
		{
			Verify.Argument.IsNotNull(threadState, "threadState");
			Verify.Argument.IsNotNull(stream, "stream");

			// With no subscribers the frame is dropped before any copy or decode, although the
			// HTTP response has already been received.
			if (!_subscriptions.HasSubscribers)
				return RetCode.Proceed;

			stream = MakeSeekableStream(threadState, stream);

			if (SkipFrame(stream))
				return RetCode.Proceed;

			if (IsCameraTimestamp.Value)
			{
				// The position is restored so that reading the timestamp does not shift the start
				// of the content read next.
				var pos = stream.Position;
				UpdateTimestamp(stream, ref timestamp);
				stream.Seek(pos, SeekOrigin.Begin);
			}

			// Every frame, from either stream kind, is treated as JPEG.
			var imageDataFormat = Dalledor.Imaging.Jpeg.JpegImage.DataFormat;

			// Read content.
			var content = ReadStreamToEnd(stream);
			var buffer = new ArrayImageDataBuffer(content);

			var serviceJpeg = CompressedImageServices.GetService(imageDataFormat);
			var imageSize = serviceJpeg.ParseHeader(content);
			var imageData = new ImageData(buffer, new ImageDataSlice(buffer.Pointer, content.Length), imageSize.Width, imageSize.Height, imageDataFormat);

			
			// Compressed mode publishes the JPEG as it is. Otherwise the data is converted into a
			// BGR24 image from the allocator, and the compressed wrapper is disposed whatever the
			// outcome.
			if (ProvideCompressedImages)
			{
				_frameImageDataReference.ReferenceValue(ValueSource.FromInstance(imageData));
			}
			else
			{
				try
				{
					var imageDataAllocator = ImageDataAllocatorReference.Value;
					if (imageDataAllocator == null)
						return RetCode.Abort;

					// A failed allocation drops only this frame.
					if (!imageDataAllocator.TryAllocate(_frameImageDataReference, ImageDataFormat.BGR24, imageSize.Width, imageSize.Height))
						return RetCode.Proceed;

					ColorSpaceConverter.Convert(imageData, _frameImageDataReference.Value);
				}
				finally
				{
					imageData.Dispose();
				}
			}

			_frameMetadata.SetValue(FrameMetadataKey.Timestamp, timestamp);

			try
			{
				// The state stays IsExecutingUserCode while subscribers run. If Stop sets
				// ShouldShutdown before or during Publish, one of these calls fails and Abort ends
				// the loop; the state check also keeps a Stop called from a handler from joining
				// its own thread.
				if (!threadState.TryEnterUserCode())
					return RetCode.Abort;

				// Generate Event.
				_subscriptions.Publish(_frameImageDataReference, _frameMetadata);

				if (!threadState.TryExitUserCode())
					return RetCode.Abort;
			}
			finally
			{
				// Released even when publishing throws, so the reference and metadata are empty
				// for the next frame.
				_frameImageDataReference.UnreferenceValue();
				_frameMetadata.Reset(true);
			}

			return RetCode.Proceed;
		}

		#endregion

		#region Image Restarter

		/// <summary>
		/// Read for each frame, so a change takes effect on the next frame.
		/// </summary>
		public bool ProvideCompressedImages { get; set; }

		/// <summary>
		/// Ignored unless capture is started. Inside a BeginUpdate scope it only marks the token,
		/// so many changes yield one restart.
		/// </summary>
		protected virtual void OnRestartRequired()
		{
			if (State.Type != ImageSourceStateType.Started)
				return;

			var restartToken = Volatile.Read(ref _restartToken);
			if (restartToken is not null)
				restartToken.RequireRestart();
			else
				Restart();
		}
		/// <summary>
		/// Failures are logged, not thrown, because this runs from setting change handlers and
		/// token disposal.
		/// </summary>
		private void Restart()
		{
			if (State.Type != ImageSourceStateType.Started)
				return;

			try
			{
				// Start stops the old thread before the new one starts.
				Start();
			}
			catch (Exception exc) when (!exc.IsCritical())
			{
				Log.Error($"{GetType().Name}: failed to restart", exc);
			}
		}

		#endregion

		#region UpdateHandle

		/// <summary>
		/// Only one scope may be open at a time. Example: loading a configuration that changes
		/// address and login sets the flag twice but restarts once, when the scope ends.
		/// </summary>
		public IDisposable BeginUpdate()
		{
			var token = new RestartToken(this);
			if (Interlocked.CompareExchange(ref _restartToken, token, null) is not null)
			{
				// This token was never installed, so its Dispose finds the field holding another
				// token and does nothing.
				token.Dispose();
				throw new InvalidOperationException("Update is already in process.");
			}
			return token;
		}

		private sealed class RestartToken : IDisposable
		{
			private volatile bool _flag;

			public RestartToken(IPCameraImageSource imageSource)
			{
				Verify.Argument.IsNotNull(imageSource, "imageSource");

				ImageSource = imageSource;
			}

			private IPCameraImageSource ImageSource { get; }

			public void RequireRestart()
				=> _flag = true;

			public void Dispose()
			{
				// Only the installed token clears the field, and a restart happens only if one was
				// requested and capture is still started.
				if (Interlocked.CompareExchange(ref ImageSource._restartToken, null, this) == this && _flag && ImageSource.State.Type == ImageSourceStateType.Started)
					ImageSource.Restart();
			}
		}

		#endregion

		#region Actions

		public event EventHandler? ActionsChanged;

		protected virtual void OnActionsChanged(EventArgs args)
			=> ActionsChanged?.Invoke(this, args);

		/// <summary>
		/// Null for the user-defined type, which has no controller.
		/// </summary>
		public IReadOnlyList<IVideoSourceAction>? Actions => Controller?.Actions;

		#endregion

		#region Capture

		#region JPEG

		/// <summary>
		/// One request per cycle, timestamped when the response stream opens. Non-critical failures
		/// are logged at debug level only and do not raise SignalLost.
		/// </summary>
		private RetCode GetImageJpeg(ThreadState state)
		{
			try
			{
				var request = CreateRequest();
				using (var response = request.GetResponse())
				{
					if (SkipResponse(response))
						return RetCode.Proceed;

					using (var stream = response.GetResponseStream())
					{
						if (stream is null)
							throw new InvalidOperationException("ResponseStream is null.");

						var timestamp = DateTimeOffset.Now;
						
						return ProcessImageStream(state, stream, timestamp);
					}
				}
			}
			catch (ThreadInterruptedException)
			{
				return RetCode.Abort;
			}
			catch (ThreadAbortException)
			{
				return RetCode.Abort;
			}
			catch (Exception exc) when (!exc.IsCritical())
			{
				Log.Debug(exc.Message, exc);
			}

			return RetCode.Proceed;
		}

		#endregion

		#region MJPEG

		/// <summary>
		/// Keeps one connection and reads it in chunks of up to 1 KB until exit, end of stream or
		/// an error. Valid bytes are buffer[0, originalCount). startIndex and contentLength mark
		/// the window for the next search, and imageContentOffset marks where the current body
		/// starts.
		/// </summary>
		protected virtual RetCode GetImageMjpg(ThreadState state)
		{
			/*** MJPEG parser: START ***/
			var buffer = _mjpgBuffer;

			WebRequest httpRequest = null;

			try
			{
				httpRequest = CreateRequest();
				using (var httpResponse = httpRequest.GetResponse())
				{
					// The first successful response after a published error image signals
					// recovery.
					if (_errorImageRequest)
						OnSignalAcquired(EventArgs.Empty);

					_errorImageRequest = false;

					// Получаем контент.
					var contentType = httpResponse.ContentType;

					// IndexOf(..., StringComparison) since .NET Framework 2.0
					if (contentType.IndexOf("multipart/x-mixed-replace", StringComparison.OrdinalIgnoreCase) < 0)
						throw new InvalidOperationException("Invalid content type.");

					// Получаем границу между блоками данных.
					// IndexOf(..., StringComparison) since .NET Framework 2.0
					var boundaryIndex = contentType.IndexOf("boundary=", 0, StringComparison.OrdinalIgnoreCase) + 9;
					var boundary = ASCII_ENCODING.GetBytes(contentType.Substring(boundaryIndex));
					var boundaryLength = boundary.Length;

					// Получаем поток данных.
					using (var responseStream = httpResponse.GetResponseStream())
					{
						if (responseStream is null)
							throw new InvalidOperationException("GetResponseStream() returned null.");

						// A stalled stream then throws after Timeout milliseconds and takes the
						// error path.
						if (responseStream.CanTimeout)
							responseStream.ReadTimeout = Timeout.Value;

						#region MJPEG-parser

						Byte[]? delimiter = null;

						// Индекс текущего элемента.
						var startIndex = 0;
						int length,
							originalCount = 0, contentLength = 0;
						var imageContentOffset = -1;
						var isContentLengthFound = false;

						// Момент времени поступления кадра.
						var now = DateTimeOffset.MinValue;
						// A zero-timeout poll, so the loop checks for exit without blocking
						// between reads.
						while (!state.ExitWaitHandle.WaitOne(0, true))
						{
							// Drops all buffered data when a 1 KB read might not fit. With
							// 2,097,152 bytes the reset happens above 2,096,128, so every read
							// stays inside the buffer.
							if (originalCount > (MJPEG_BUFFER_SIZE - MJPEG_READ_SIZE))
							{
								contentLength = 0;
								startIndex = 0;
								originalCount = 0;
							}

							// Пытаемся получить данные.
							length = responseStream.Read(buffer, originalCount, MJPEG_READ_SIZE);
							if (0 == length)
							{
								Log.Warn("Read 0 bytes from IPCamera stream.");
								return RetCode.Proceed;
							}

							// Расчитываем количество загруженных данных.
							originalCount += length;

							// Вычисляем размер обрабатываемых данных.
							contentLength += length;

							// Проверяем наличие описателя границы.
							if (delimiter is null)
							{
								startIndex = FindPos(buffer, boundary, startIndex, contentLength);

								// Возможна потеря данных на границе.
								if (-1 == startIndex)
								{
									// Keeps the last boundaryLength - 1 bytes in the window, so a
									// boundary split across two reads is still found once the next
									// chunk arrives.
									contentLength = boundaryLength - 1;
									startIndex = originalCount - contentLength;
									continue;
								}
								else
								{
									// Рассчитываем длину данных.
									contentLength = originalCount - startIndex;
									// At least one byte after the boundary is needed to pick the
									// header separator.
									if (contentLength <= boundaryLength)
										continue;

									// @ Описатель границы.
									delimiter = LF == buffer[startIndex + boundaryLength] ? _delimiter1 : _delimiter2;

									// Позиция с учетом описателя.
									startIndex += boundaryLength + delimiter.Length / 2;
									contentLength = originalCount - startIndex;
								}
							}

							// На определение заголовка.
							if (!isContentLengthFound)
							{
								// The flag is set when the empty line ending the part headers is
								// found; the headers themselves are not read. The frame time is
								// taken at that moment.
								var headerEndIndex = FindPos(buffer, delimiter, startIndex, contentLength);
								if (-1 != headerEndIndex)
								{
									headerEndIndex += delimiter.Length;
									imageContentOffset = startIndex = headerEndIndex;

									// Рассчитываем длину данных.
									contentLength = originalCount - startIndex;

									now = DateTimeOffset.Now;
									isContentLengthFound = true;
								}
								else
								{
									// Keeps delimiter.Length - 1 tail bytes so a separator split
									// across reads is still found.
									contentLength = delimiter.Length - 1;
									startIndex = originalCount - contentLength;
								}
							}

							if (!isContentLengthFound || contentLength < boundaryLength)
								continue;

							// Пытаемся найти тело изображения.
							var bodyEndIndex = FindPos(buffer, boundary, startIndex, contentLength);
							if (-1 != bodyEndIndex)
							{
								// The stream wraps the shared buffer directly, and the frame is
								// processed before the buffer is shifted.
								using (var memoryStream = new MemoryStream(buffer, imageContentOffset, bodyEndIndex - imageContentOffset))
								{
									if (ProcessImageStream(state, memoryStream, now) == RetCode.Abort)
										return RetCode.Abort;
								}

								// Moves the bytes after the boundary to the start of the buffer
								// and goes back to header search for the next part.
								startIndex = bodyEndIndex + boundaryLength;

								// Рассчитываем длину данных.
								contentLength = originalCount - startIndex;

								// Смещение данных.
								Buffer.BlockCopy(buffer, startIndex, buffer, 0, contentLength);

								originalCount = contentLength;
								startIndex = 0;

								isContentLengthFound = false;
							}
							else
							{
								// The body keeps growing from a fixed imageContentOffset while
								// only the tail is searched again.
								contentLength = boundaryLength - 1;
								startIndex = originalCount - contentLength;
							}
						}

						#endregion
					}
				}
			}
			catch (ThreadInterruptedException)
			{
				return RetCode.Abort;
			}
			catch (ThreadAbortException)
			{
				return RetCode.Abort;
			}
			catch (Exception exc)
			{
				var retCode = OnMjpegErrorDetected(state, exc);
				if (retCode == RetCode.Abort)
					return RetCode.Abort;
			}
			finally
			{
				try
				{
					// Closes the connection on every exit path.
					httpRequest?.Abort();
				}
				catch
				{
					// ignored
				}
			}
			/*** MJPEG parser: STOP ***/

			return RetCode.Proceed;
		}

		/// <summary>
		/// Returns the first index of pattern within array[startIndex, startIndex + count), or -1.
		/// Example: "ab" in "xaab" from 0 with count 4: the first 'a' at 1 fails, count drops to 2,
		/// and the search from 2 matches there.
		/// </summary>
		private static Int32 FindPos(
			Byte[] array,
			Byte[] pattern,
			Int32 startIndex,
			Int32 count)
		{
			var patternLength = pattern.Length;
			if (startIndex < 0)
				return -1;

			while (count >= patternLength)
			{
				var arrayIndex = Array.IndexOf(array, pattern[0], startIndex, count - patternLength + 1);
				if (-1 == arrayIndex)
					return -1;

				var index = 0;
				var patternIndex = arrayIndex;

				while (index < patternLength)
				{
					if (array[patternIndex] != pattern[index])
						break;

					++index;
					++patternIndex;
				}

				if (index == patternLength)
					return arrayIndex;

				count -= arrayIndex - startIndex + 1;

				// Continue the search with the next receiving data.
				startIndex = arrayIndex + 1;
			}

			return -1;
		}

		/// <summary>
		/// Only the first error after a success raises SignalLost, publishes an error image and
		/// logs; later errors return Proceed silently until a response succeeds.
		/// </summary>
		protected RetCode OnMjpegErrorDetected(ThreadState threadState, Exception exc)
		{
			if (_errorImageRequest)
				return RetCode.Proceed;

			// Guard against illegal re-entrancy
			if (!threadState.TryEnterUserCode())
				return RetCode.Abort;

			OnSignalLost(EventArgs.Empty);

			if (!threadState.TryExitUserCode())
				return RetCode.Abort;

			// Only the exact "ru-RU" culture gets the Russian image; every other culture gets the
			// English one.
			var errorData = Locale.Current.Culture.Name == "ru-RU"
				? ErrorImages.ErrorRu
				: ErrorImages.ErrorEng;

			_frameImageDataReference.ReferenceValue(ValueSource.FromInstance(errorData.LockData()));
			try
			{
				if (!threadState.TryEnterUserCode())
					return RetCode.Abort;

				// Генерация события.
				_subscriptions.Publish(_frameImageDataReference, _frameMetadata);

				if (!threadState.TryExitUserCode())
					return RetCode.Abort;
			}
			finally
			{
				_frameImageDataReference.UnreferenceValue();
			}

			_errorImageRequest = true;

			Log.Warn(exc.Message, exc);

			return RetCode.Proceed;
		}

		#endregion
		#endregion

		#region Nested Types

		#region ThreadState

		/// <summary>
		/// Owns the capture thread, its exit handle, a reusable copy stream and a state word.
		/// TryEnterUserCode and TryExitUserCode move it between Normal and IsExecutingUserCode;
		/// Stop sets ShouldShutdown, after which both always fail.
		/// </summary>
		protected class ThreadState : IDisposable
		{
			#region Constants

			private const Int32 NormalState = 0;
			private const Int32 IsExecutingUserCode = 1;
			private const Int32 ShouldShutdown = 2;

			#endregion

			#region Fields

			private readonly ManualResetEvent _evtExit;
			private Int32 _state;

			#endregion

			private MemoryStream _frameCahe;

			#region Construction

			public ThreadState(ParameterizedThreadStart threadStart)
			{
				_evtExit = new ManualResetEvent(false);
				// A background thread, so it does not keep the process alive.
				Thread = new Thread(threadStart)
				{
					Name = "IPCameraSource Event Thread",
					IsBackground = true
				};
			}

			#endregion

			#region Properties

			public EventWaitHandle ExitWaitHandle => _evtExit;

			public Thread Thread { get; }

			/// <summary>
			/// Created on first use and kept for reuse across frames.
			/// </summary>
			public MemoryStream FrameCache => _frameCahe ??= new MemoryStream();

			#endregion

			#region Methods

			public void Start()
			{
				// The thread receives this instance as its argument, which CaptureThreadProc casts
				// back.
				Thread.Start(this);
			}

			public Boolean TryEnterUserCode()
			{
				var retState = Interlocked.CompareExchange(ref _state, IsExecutingUserCode, NormalState);
				return retState == NormalState;
			}

			public Boolean TryExitUserCode()
			{
				var retState = Interlocked.CompareExchange(ref _state, NormalState, IsExecutingUserCode);
				return retState == IsExecutingUserCode;
			}

			/// <summary>
			/// When the thread is inside user code, such as a Stop called from a frame handler, it
			/// is not joined; it exits when TryExitUserCode fails. Otherwise it gets up to one
			/// second and is then interrupted.
			/// </summary>
			public void Stop()
			{
				var state = Interlocked.Exchange(ref _state, ShouldShutdown);
				if (state != IsExecutingUserCode)
				{
					try
					{
						Thread.Join(1000);
						if (Thread.IsAlive)
							Thread.Interrupt();
					}
					catch
					{
						// ignored
					}
				}
			}

			#endregion

			#region IDisposable Members

			/// <summary>
			/// Only the exit handle is released; the thread is left as it is.
			/// </summary>
			public void Dispose()
			{
				_evtExit.Dispose();
			}

			#endregion
		}

		#endregion

		/// <summary>
		/// Load and SetDefaults run inside BeginUpdate, so many changed settings cause at most one
		/// restart; they throw if an update scope is already open.
		/// </summary>
		protected class ConfigurationImpl : ISerializableConfiguration
		{
			#region Properties

			[NotNull]
			public virtual ConfigurationName Name { get; } = new ConfigurationName("IPCameraImageSource");

			#endregion

			#region Construction

			public ConfigurationImpl(IPCameraImageSource source)
			{
				Source = source;
			}

			#endregion

			[NotNull]
			public IPCameraImageSource Source { get; }

			protected virtual void LoadCore(IObjectStorageReader reader)
			{
				foreach (var setting in Source.GetSettings())
					setting.LoadFromConfig(reader);
			}

			public virtual void Load(IObjectStorageReader reader)
			{
				Verify.Argument.IsNotNull(reader, "reader");

				using (Source.BeginUpdate())
				{
					LoadCore(reader);
				}
			}

			public virtual void Save(IObjectStorageWriter writer)
			{
				Verify.Argument.IsNotNull(writer, "writer");

				foreach (var setting in Source.GetSettings())
					setting.SaveToConfig(writer);
			}

			protected virtual void SetDefaultsCore()
			{
				foreach (var setting in Source.GetSettings())
					setting.SetDefault();
			}

			public virtual void SetDefaults()
			{
				using (Source.BeginUpdate())
				{
					SetDefaultsCore();
				}
			}
		}

		#endregion

		/// <summary>
		/// Abort makes CaptureThreadProc leave its loop; Proceed continues with the next cycle.
		/// </summary>
		protected enum RetCode
		{
			/// <summary>
			///   Продолжить работу.
			/// </summary>
			Proceed,

			/// <summary>
			///   Срочно завершить работу.
			/// </summary>
			Abort
		}
	}
}
