/*
 * Exposes the video recognition core to COM clients by wrapping a VideoCore that is created on
 * demand. Setters for initialization parameters are accepted only while no core exists. Initialize
 * builds the core, registers the dispatch image source factory, subscribes to recognition,
 * optionally opens one form per channel, and then loads saved settings when auto-save is on. Most
 * members call CheckInitialized first, so they throw InvalidOperationException before Initialize
 * or after Dispose. Each recognized plate may be saved as a JPEG, is passed to every registered
 * native callback as a marshalled struct, and is raised through the managed NumberRecognized
 * event.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using System.Windows.Forms;

using Dalledor;
using Dalledor.Diagnostics;
using Dalledor.Diagnostics.Logs;
using Dalledor.Imaging;
using Dalledor.Setup;
using Dalledor.Setup.Controls;
using Dalledor.Setup.Settings;
using Dalledor.Storage;
using Dalledor.Video;
using Recar2.Core;
using Recar2.Imaging;
using Recar2.Internals;
using Recar2.UI;

namespace Recar2.Com
{
	/// <summary>
	/// <see cref = "IVideoCore" />のプログラムからのアクセスを提供します。
	/// </summary>
	[ComVisible(true)]
	[Guid("432CDABA-68B5-4b7c-AE61-F4485EB97A70")]
	[ClassInterface(ClassInterfaceType.None)]
	[ComSourceInterfaces(typeof(_IVideoCoreEvents))]
	[ComDefaultInterface(typeof(IVideoCore))]
	public class VideoCoreCom : IVideoCore
	{
		#region Fields

		private static readonly ILog Log = LogManager.GetLog(typeof(VideoCoreCom));

		/// <summary>
		/// Holds the values that the parameter setters write and that the VideoCore constructor
		/// receives, which is why the guarded setters refuse changes once _core exists.
		/// </summary>
		private readonly VideoCoreInitializationParameters _initializationParameters;
		private readonly IImageSourceFactory _imageSourceFactory;
		/// <summary>
		/// Native callbacks from RegisterNumberRecognizedCallback. Entries are only added, and they
		/// are invoked in registration order for each recognized plate.
		/// </summary>
		private readonly List<CallbackItem> _callbackItems = new List<CallbackItem>();
		/// <summary>
		/// One form per core channel, filled by Initialize or SetVideoFormsVisible and emptied by
		/// Dispose.
		/// </summary>
		private readonly LinkedList<VideoChannelForm> _videoForms;
		private readonly ImageSaveService _imageSaveService;

		/// <summary>
		/// Null until Initialize succeeds, and null again after Dispose or a failed initialization;
		/// CheckInitialized and the parameter setters both test this field.
		/// </summary>
		private VideoCore _core;
		private LogForm _logForm;

		/// <summary>
		/// Set once forms exist, so that SetVideoFormsVisible toggles the existing forms instead of
		/// building a second set.
		/// </summary>
		private bool _videoFormsIsCreated;
		/// <summary>
		/// Decides whether Initialize creates and shows the channel forms.
		/// </summary>
		private bool _videoFormsIsVisible;

		#endregion

		#region Events

		/// <summary>
		/// コアがプレートを認識したとき起こります。
		/// </summary>
		public event NumberRecognizedHandler NumberRecognized;

		#endregion

		#region IVideoCore プロパティ

		/// <summary>
		/// COM初期化時に
		/// 統合ログサブシステムを使うかどうか。
		/// </summary>
		public bool UseIntegratedLogSubsystem
		{
			get
			{
				return _initializationParameters.UseIntegratedLogSubsystem;
			}

			set
			{
				// Verify.State throws once the core exists, because the parameters object was
				// already handed to the VideoCore constructor.
				Verify.State.IsTrue(_core == null, "Нельзя менять параметр после инициализации ядра.");

				_initializationParameters.UseIntegratedLogSubsystem = value;
			}
		}

		/// <summary>
		/// COM初期化時に使われるログディレクトリ。
		/// </summary>
		public string LogDirectory
		{
			get
			{
				return _initializationParameters.LogDirectory;
			}

			set
			{
				Verify.State.IsTrue(_core == null, "Нельзя менять параметр после инициализации ядра.");

				_initializationParameters.LogDirectory = value;
			}
		}

		/// <summary>
		/// ビデオチャンネルの個数。
		/// </summary>
		public int VideoProcessChannelCount
		{
			get
			{
				return _initializationParameters.VideoProcessChannelCount;
			}

			set
			{
				Verify.State.IsTrue(_core == null, "Нельзя изменять параметр после инициализации ядра.");

				_initializationParameters.VideoProcessChannelCount = value;
			}
		}

		/// <summary>
		/// 表示専用ビデオチャンネルの個数。
		/// </summary>
		public int VideoOnlyViewChannelCount
		{
			get
			{
				return _initializationParameters.VideoOnlyViewChannelCount;
			}

			set
			{
				Verify.State.IsTrue(_core == null, "Нельзя изменять параметр после инициализации ядра.");

				_initializationParameters.VideoOnlyViewChannelCount = value;
			}
		}

		/// <summary>
		/// COM初期化時に使われるコンフィギュレーションファイル。
		/// </summary>
		public string ConfigFilename
		{
			get
			{
				return _initializationParameters.ConfigFilename;
			}

			set
			{
				Verify.State.IsTrue(_core == null, "Нельзя менять параметр после инициализации ядра.");

				_initializationParameters.ConfigFilename = value;
			}
		}

		/// <summary>
		/// 認識したプレート番号を大文字のラテン文字に変換するかどうか。
		/// </summary>
		public bool ConvertPlateToCapsLatin
		{
			get
			{
				return _initializationParameters.ConvertPlateToCapsLatin;
			}

			set
			{
				Verify.State.IsTrue(_core == null, "Нельзя менять параметр после инициализации ядра.");

				_initializationParameters.ConvertPlateToCapsLatin = value;
			}
		}

		/// <summary>
		/// COM初期化時に統合ログサブシステムにより使われる 
		/// <b>テスト</b>-デバッグエントリを出すかどうか。
		/// </summary>
		public bool Advanced
		{
			get
			{
				return _initializationParameters.Advanced;
			}

			set
			{
				Verify.State.IsTrue(_core == null, "Нельзя менять параметр после инициализации ядра.");

				_initializationParameters.Advanced = value;
			}
		}

		/// <summary>
		/// 認識したプレートに対応するピクチャを保存することを
		/// 有効にするかどうか。
		/// </summary>
		public bool ImageStorageEnabled { get; set; }

		/// <summary>
		/// 認識したプレートに対応するピクチャを保存するパス。
		/// </summary>
		public string ImageStoragePath { get; set; }

		/// <summary>
		/// ビデオパイプラインのコア機能がすぐに使用可能かどうか。
		/// そうでなければ、<see cref="Initialize" />を呼んでください。
		/// </summary>
		public bool IsInitialized { get; private set; }

		/// <summary>
		/// コアの構成オブジェクト。
		/// </summary>
		/// <remarks>
		/// 構成はコアによりシリアライズ/デシリアライズされます。
		/// (<see cref="VideoCoreCom.SaveSettings" />と<see
		///  cref="LoadSettings" />を見てください)。
		/// </remarks>
		public Settings Settings
		{
			get
			{
				return _core.Settings;
			}
		}

		#endregion

		#region 構築子

		/// <summary>
		/// ビデオパイプラインのCOM〚component oject model〛プレゼンテーション
		/// 入力のインスタンスを作成します<br />
		/// インスタンスを破壊するには<see cref="Dispose"/>を呼んでください。
		/// インスタンスを初期化するには<see cref="Initialize"/>を呼んでください。
		/// </summary>
		public VideoCoreCom()
		{
			Application.EnableVisualStyles();

			// Initialize registers this factory with the core's video manager, and SetVideoSource
			// later finds its source by the factory's type.
			_imageSourceFactory = new DispatchImageSourceFactory(null);
			_imageSaveService = ImageSaveService.Instance;
			_initializationParameters = new VideoCoreInitializationParameters();
			// Forms are shown on Initialize unless SetVideoFormsVisible(false) was called first.
			_videoFormsIsVisible = true;

			_videoForms = new LinkedList<VideoChannelForm>();

			Log.Info("Core (COM/OLE) created.");
		}

		#endregion

		#region IDisposable members

		/// <summary>
		/// ビデオパイプラインコアと統合ログサブシステムのリソースを開放します。
		/// </summary>
		public void Dispose()
		{
			// Settings are saved while the forms still exist, because SaveSettings also writes
			// each form's configuration; a non-critical failure is only logged, so disposal
			// continues.
			if (_core != null
				&& _initializationParameters.AutoSaveConfiguration)
			{
				try
				{
					SaveSettings();
				}
				catch (Exception ex) when (!ex.IsCritical())
				{
					Log.Error("Save settings fail.", ex);
				}
			}

			// An error from any single form is swallowed so that the remaining forms are still
			// closed.
			foreach (VideoChannelForm vf in _videoForms)
			{
				try
				{
					vf.Close();
					vf.Dispose();
				}
				catch
				{
				}
			}

			_videoForms.Clear();

			if (_logForm != null)
			{
				try
				{
					_logForm.Close();
					_logForm.Dispose();
				}
				catch
				{
				}

				_logForm = null;
			}

			// The core is disposed last, and IsInitialized is cleared along with _core, so a later
			// Initialize can build a new core.
			if (_core != null)
			{
				_core.Dispose();
				IsInitialized = false;
				_core = null;
			}
		}

		#endregion

		#region IVideoCore ユーザ 方法

		/// <summary>
		/// <paramref name="callback"/>戻り呼び出しを登録する<br />
		/// コアがプレートを確認したときそれは起こされます。
		/// </summary>
		/// <param name="callback">登録したい関数ポインター</param>
		/// <param name="state">戻り呼び出しに渡される状態</param>
		public void RegisterNumberRecognizedCallback(long callback, long state)
		{
			// The long is treated as a native function address and wrapped in a StdCall delegate;
			// the state value is kept with it and copied into every struct sent to that callback.
			var recognizedCallback = (RecognizedCallback)Marshal.GetDelegateForFunctionPointer(new IntPtr(callback), typeof(RecognizedCallback));
			_callbackItems.Add(new CallbackItem(recognizedCallback, state));
		}

		/// <summary>
		/// 試用版の確認ダイアログを有効にします。
		/// </summary>
		public void AllowTrial()
		{
			// Stores the static TrialDelegate in the parameters object that Initialize hands to
			// the core.
			_initializationParameters.TrialDelegate = new TrialDelegate(TrialDelegate);
		}

		/// <summary>
		/// ビデオパイプラインの機能を初期化します。
		/// </summary>
		/// <exception cref="FileNotFoundException">文書ファイルは見つからない又は不正な仕様のいずれかがあります。</exception>
		/// <exception cref="ApplicationException">ビデオパイプラインはすでに初期化された。</exception>
		/// <exception cref="LicenseException">このモジュールのコアコンポーネントを使用する認可がない。</exception>
		/// <exception cref="MissingMethodException">認可はビデオパイプラインのコアコンポーネントを使用するためにサポートされていない方法を使用するモジュール企てのために与えられます。</exception>
		public void Initialize()
		{
			try
			{
				// The core is created and initialized first; the factory registration and the
				// recognition handler follow only if that succeeds.
				_core = new VideoCore(_initializationParameters);

				_core.Initialize();
				_core.VideoManager.RegisterVideoSourceProvider(_imageSourceFactory, null);
				_core.NumberRecognized += CoreNumberRecognized;

				// One form per core channel, appended in the order of _core.Channels.
				if (_videoFormsIsVisible)
				{
					foreach (Core.IVideoChannel c in _core.Channels)
					{
						var vf = new VideoChannelForm(c);
						_videoForms.AddLast(vf);
						vf.Show();
					}

					_videoFormsIsCreated = true;
				}

				// Reached only when every step above succeeded.
				IsInitialized = true;
			}
			catch (Exception ex)
			{
				// On any failure the partly built core is disposed and nulled, so the instance
				// stays uninitialized; an error dialog is shown and the original exception is
				// rethrown to the caller.
				Log.Error("Initialize core failed.", ex);

				if (_core != null)
				{
					_core.Dispose();
					_core = null;
				}

				// A failure to show the dialog is logged so that it cannot replace the original
				// exception.
				try
				{
					using (var ef = new ExceptionForm(ex))
					{
						ef.ShowDialog();
					}
				}
				catch (Exception efe)
				{
					Log.Error("Exception form show fail.", efe);
				}

				throw;
			}

			// Settings load after forms exist so per-form configuration can be applied;
			// LoadSettings logs non-critical errors instead of throwing.
			if (_initializationParameters.AutoSaveConfiguration)
			{
				LoadSettings();
			}
		}

		/// <summary>
		/// ビデオパイプラインの入力を開始します。
		/// </summary>
		/// <exception cref="InvalidOperationException">
		/// その前にメソッド<see cref="Initialize" />を呼び出すのを忘れました。
		/// </exception>
		public void Start()
		{
			CheckInitialized();
			_core.Start();
		}

		/// <summary>
		/// ビデオパイプラインの入力を停止します。
		/// </summary>
		/// <exception cref="InvalidOperationException">
		/// その前にメソッド<see cref="Initialize" />を呼び出すのを忘れました。
		/// </exception>
		public void Stop()
		{
			CheckInitialized();
			_core.Stop();
		}

		/// <summary>
		/// 指定したビデオチャンネルを返します。
		/// </summary>
		public IVideoChannel GetVideoChannel(int channel)
		{
			CheckInitialized();
			// Each call returns a new VideoChannel wrapper around the core's channel object.
			return new VideoChannel(_core, (Core.VideoChannel)_core.GetChannel(channel));
		}

		/// <summary>
		/// 指定したビデオチャンネルが使用できるかどうかを返します。
		/// </summary>
		public bool VideoChannelExists(int channel)
		{
			CheckInitialized();
			return _core.ChannelExists(channel);
		}

		/// <summary>
		/// 指定したピデオチャンネルの入力を使用可能にします。
		/// </summary>
		public void SetVideoSource(int channel)
		{
			CheckInitialized();

			// Takes the first video source made by DispatchImageSourceFactory, the one registered
			// in Initialize; if none is found, vsi is null and is passed on as is.
			VideoSourceInfo vsi = _core.VideoManager.VideoSources.
				FirstOrDefault(vs => vs.Factory is DispatchImageSourceFactory);
			((Core.VideoChannel)_core.GetChannel(channel)).SetVideoSource(vsi);
		}

		public void SetMotionState(int channel, bool val)
		{
			CheckInitialized();
			((Core.VideoChannel)_core.GetChannel(channel)).SetMotionState(val);
		}

		/// <summary>
		/// <paramref name="channel" />からアクセスできるビデオ画像の現在の状態を <paramref name="filename" /> に保存します。
		/// </summary>
		/// <exception cref="ArgumentOutOfRangeException">
		/// <paramref name="channel"/>は0以下又は <see cref="VideoChannelCount"/>以上でした。
		/// </exception>
		/// <exception cref="ApplicationException">
		/// 実行時エラーは画像を保存するとき起こりました。
		/// </exception>
		public void MakeImageSnapshot(int channel, string filename)
		{
			CheckInitialized();

			// Task.Run keeps the snapshot's awaits off the caller's synchronization context, and
			// Wait blocks the COM caller until it finishes; a failure surfaces from Wait wrapped
			// in an AggregateException.
			Task.Run(async () => await _core.MakeImageSnapshotAsync(channel, filename)).Wait();
		}

		/// <summary>
		/// <paramref name="channel"/>のDispatchImageSourceにフレームを送ります
		/// </summary>
		/// <exception cref="ArgumentOutOfRangeException">
		/// <paramref name="channel"/>は0以下又は <see cref="VideoChannelCount"/>以上でした。
		/// </exception>
		/// <param name="channel">チャンネル番号。</param>
		/// <param name="format">フレームのフォーマット。</param>
		/// <param name="data">ビデオフレームへのポインタ。</param>
		/// <param name="stride">ストライド。</param>
		/// <param name="width">幅。</param>
		/// <param name="height">高さ。</param>
		public void DispatchVideoFrame(int channel, int format, long data, int stride, int width, int height)
		{
			CheckInitialized();

			// Frames can be pushed only into a channel whose current image source is a
			// DispatchImageSource, as selected through SetVideoSource.
			var dispatcher = _core.GetChannel(channel).ImageSource as DispatchImageSource;
			if (dispatcher == null)
			{
				throw new InvalidOperationException("DispatchVideoSource not connected.");
			}

			// data is a raw address from the caller, turned into an IntPtr; format, stride, width
			// and height describe the memory behind it.
			dispatcher.DispatchData(format, new IntPtr(data), stride, width, height);
		}

		#endregion

		#region IVideoCore 設定

		/// <summary>
		/// コアを構成するためのダイアログを表示します。
		/// </summary>
		/// <exception cref="InvalidOperationException">
		/// その前にメソッド <see cref="Initialize" />を呼び出すのを忘れました。
		/// </exception>
		public DialogResult ShowSetupForm()
		{
			CheckInitialized();

			// The setup controls get a help provider pointing at recarkernel.chm; the form is
			// disposed when the dialog closes, and its result is returned.
			using (var sf = new SetupForm(_core.GetSetupControls(new HelpProvider
										  {
											  HelpNamespace = "recarkernel.chm"
										  })))
			{
				sf.Text = "Настройки ядра распознавания";
				return sf.ShowDialog();
			}
		}

		/// <summary>
		/// <paramref name="channel"/>のアルゴリズムを構成するためのダイアログを表示します。
		/// </summary>
		/// <exception cref="ArgumentOutOfRangeException">
		/// <paramref name="channel"/>は0以下又は <see cref="VideoChannelCount"/>以上でした。
		/// </exception>
		/// <exception cref="InvalidOperationException">
		/// その前にメソッド <see cref="Initialize" />を呼び出すのを忘れました。
		/// </exception>
		public DialogResult ShowAlgSetupForm(int channel)
		{
			CheckInitialized();

			return _core.ShowAlgsSetupForm(null, _core.GetChannel(channel));
		}

		/// <summary>
		/// ログフォームを表示する
		/// </summary>
		public void ShowLogForm()
		{
			// Only one log form exists at a time, so a call while it is open does nothing.
			if (_logForm != null)
			{
				return;
			}

			_logForm = new LogForm();
			_logForm.Show();
		}

		/// <summary>
		/// ログフォームを閉じる
		/// </summary>
		public void HideLogForm()
		{
			if (_logForm == null)
			{
				return;
			}

			// The field is cleared after disposal so that ShowLogForm can create a new form.
			_logForm.Dispose();
			_logForm = null;
		}

		public void SetVideoFormsVisible(bool isVisibled)
		{
			// The flag is stored even without a core so that Initialize honours it. With a core,
			// existing forms are shown or hidden; if none exist yet and the flag is true, one form
			// per channel is created and shown.
			_videoFormsIsVisible = isVisibled;

			if (_core != null)
			{
				if (_videoFormsIsCreated)
				{
					foreach (VideoChannelForm vf in _videoForms)
					{
						vf.Visible = isVisibled;
					}
				}
				else
				{
					if (_videoFormsIsVisible)
					{
						foreach (Core.IVideoChannel c in _core.Channels)
						{
							var vf = new VideoChannelForm(c);
							_videoForms.AddLast(vf);
							vf.Show();
						}

						_videoFormsIsCreated = true;
					}
				}
			}
		}

		public void SetVideoFormsLocked(bool value)
		{
			// Affects only the forms that exist now; forms created later do not get this value.
			foreach (VideoChannelForm vf in _videoForms)
			{
				vf.SetWindowLocked(value);
			}
		}

		public void SetVideoFormsTopMost(bool value)
		{
			// As with locking, forms created afterwards keep their default TopMost value.
			foreach (VideoChannelForm vf in _videoForms)
			{
				vf.TopMost = value;
			}
		}

		/// <summary>
		/// 現在のプラグイン構成をそのファイルに保存する。
		/// </summary>
		/// <exception cref="InvalidOperationException">
		/// その前にメソッド <see cref="Initialize" />を呼び出すのを忘れました。
		/// </exception>
		public void SaveSettings()
		{
			CheckInitialized();

			// Writes the configuration file found next to the assembly. It holds a VideoCoreCom
			// element with a Parameters child, which carries the image storage values and each
			// form's configuration, followed by the core's own settings.
			XmlDataFormat.SerializeTo(FileNameGenerator.FromAssemblyLocation(_initializationParameters.ActiualConfigFilename),
									  writer =>
			{
				IObjectStorageWriter programRoot = writer.BeginChildObject("VideoCoreCom");

				IObjectStorageWriter parameters = programRoot.BeginChildObject("Parameters");

				parameters.WriteParameter("ImageStorageEnabled", ImageStorageEnabled);
				parameters.WriteParameter("ImageStoragePath", ImageStoragePath);

				foreach (VideoChannelForm vf in _videoForms)
				{
					vf.SaveConfiguration(parameters);
				}
                
				// Parameters must be closed before the core writes into the same programRoot,
				// which keeps the nesting that LoadSettings reads back.
				programRoot.EndChildObject(parameters);

				_core.SaveSettings(programRoot);

				writer.EndChildObject(programRoot);
			});
		}

		/// <summary>
		/// ファイルから以前に格納したプラグイン構成を読み込む<br />
		/// 注:この方法が呼び出される前に <see cref="Initialize" />を呼び出して下さい。
		/// </summary>
		/// <exception cref="InvalidOperationException">
		/// その前にメソッド <see cref="Initialize" />を呼び出すのを忘れました。
		/// </exception>
		public void LoadSettings()
		{
			CheckInitialized();

			try
			{
				string filename = FileNameGenerator.FromAssemblyLocation(_initializationParameters.ActiualConfigFilename);

				// A missing file is not an error; the current values are kept.
				if (File.Exists(filename))
				{
					XmlDataFormat.DeserializeFrom(filename,
												  reader =>
					{
						// Each level is optional. Without VideoCoreCom nothing is read; without
						// Parameters only the image and form values are skipped, and the core
						// still loads from programRoot.
						IObjectStorageReader programRoot = reader.TryGetChildStorage("VideoCoreCom");
						if (programRoot != null)
						{
							IObjectStorageReader parameters = programRoot.TryGetChildStorage("Parameters");
							if (parameters != null)
							{

								// Absent values fall back to disabled storage and an empty path.
								ImageStorageEnabled = parameters.TryReadParameter("ImageStorageEnabled", false);
								ImageStoragePath = parameters.TryReadParameter("ImageStoragePath", string.Empty);

								foreach (VideoChannelForm vf in _videoForms)
								{
									vf.LoadConfiguration(parameters);
								}
							}

							_core.LoadSettings(programRoot);
						}
					});
				}
			}
			catch (Exception ex) when (!ex.IsCritical())
			{
				// Non-critical errors, such as a damaged file, are logged as warnings, so
				// Initialize still completes.
				Log.Warn("Load settings fail.", ex);
			}
		}

		/// <summary>
		/// 現在のプラグイン構成の部の名前を返します。
		/// </summary>
		/// <exception cref="InvalidOperationException">
		/// その前にメソッド <see cref="Initialize" />を呼び出すのを忘れました
		/// </exception>
		public string[] GetSettingSections()
		{
			CheckInitialized();
			return _core.Settings.Repository.GetNamespaces().ToArray();
		}

		/// <summary>
		/// 指定した部と現在のプラグイン構成のパラメータの名前を返します<br />
		/// パラメータは内部構成の名前です。
		/// </summary>
		/// <param name="section">構成の部の名前。</param>
		/// <exception cref="InvalidOperationException">
		/// その前にメソッド <see cref="Initialize" />を呼び出すのを忘れました。
		/// </exception>
		public string[] GetSettingNames(string section)
		{
			CheckInitialized();
			// Entries that are not ISetting are skipped; GetSettingDisplayNames filters the same
			// way, so both arrays follow the same order.
			return _core.Settings.Repository.GetParameters(section).OfType<ISetting>().Select(p => p.Name).ToArray();
		}

		/// <summary>
		/// 指定した部と現在のプラグイン構成のパラメータの名前を返します。<br />
		/// パラメータは概観で表示される文書名です。
		/// </summary>
		/// <param name="section">構成の部の名前。</param>
		/// <exception cref="InvalidOperationException">
		/// その前にメソッド <see cref="Initialize" />を呼び出すのを忘れました。
		/// </exception>
		public string[] GetSettingDisplayNames(string section)
		{
			CheckInitialized();
			return _core.Settings.Repository.GetParameters(section).OfType<ISetting>().Select(p => p.DisplayName).ToArray();
		}

		/// <summary>
		/// 現在のプラグイン構成の指定した部からの指定したパラメータの説明を返します。
		/// </summary>
		/// <param name="section">構成の部の名前。</param>
		/// <param name="name">構成のパラメータの名前。</param>
		/// <exception cref="InvalidOperationException">
		/// その前にメソッド <see cref="Initialize" />を呼び出すのを忘れました。
		/// </exception>
		public string GetSettingDescription(string section, string name)
		{
			CheckInitialized();
			// Lookup or cast failures propagate unchanged here, unlike in SetSettingValue, which
			// wraps them.
			return ((ISetting)_core.Settings.Repository[section, name]).Description;
		}

		/// <summary>
		/// 現在のプラグイン構成の指定した部からの指定したパラメータの値を返します。
		/// </summary>
		/// <param name="section">構成の部の名前。</param>
		/// <param name="name">構成のパラメータの名前。</param>
		/// <exception cref="InvalidOperationException">
		/// その前にメソッド <see cref="Initialize" />を呼び出すのを忘れました。
		/// </exception>
		[CanBeNull]
		public object GetSettingValue(string section, string name)
		{
			CheckInitialized();
			return ((ISetting)_core.Settings.Repository[section, name]).GetValue();
		}

		/// <summary>
		/// 現在のプラグイン構成の指定した部から指定した名前のパラメータを設定します。
		/// </summary>
		/// <param name="section">構成の部の名前。</param>
		/// <param name="name">構成のパラメータの名前。</param>
		/// <param name="value">新しい値をパラメータに与えるため。</param>
		/// <exception cref="ArgumentException">
		/// <paramref name="section"/>はNULL参照又は空の文字列と等しいです。<br />
		/// 又は<paramref name="name"/>はNULL参照又は空の文字列と等しいです。
		/// </exception>
		/// <exception cref="ArgumentException">
		/// <paramref name="name"/>でパラメータ名を見つけられません、間違った 形式の パラメータ <paramref name="value"/>します。
		/// </exception>
		/// <exception cref="InvalidOperationException">
		/// その前にメソッド <see cref="Initialize" />を呼び出すのを忘れました。
		/// </exception>
		public void SetSettingValue(string section, string name, object value)
		{
			// Arguments are checked before initialization, so a blank section or name throws an
			// argument error even when no core exists.
			Verify.Argument.IsNeitherNullNorWhitespace(section, "section");
			Verify.Argument.IsNeitherNullNorWhitespace(name, "name");
			CheckInitialized();

			try
			{
				((ISetting)_core.Settings.Repository[section, name]).SetValue(value);
				// Settings are applied after every single value change.
				_core.Settings.Apply();
			}
			catch (Exception ex) when (!ex.IsCritical())
			{
				// Any non-critical failure, whether an unknown name or a wrong value type, is
				// rethrown as an ArgumentException for name, with the original as the inner
				// exception.
				throw new ArgumentException("Wrong name or type setting: " + name + ".", "name", ex);
			}
		}

		#endregion

		/// <summary>
		/// Returns true only when the trial is not activated and the user answers Yes; the
		/// activated and expired states show a message and return false. Days left are truncated,
		/// so 2.9 days shows as 2.
		/// </summary>
		private static bool TrialDelegate(TrialState state, TimeSpan trailLeft)
		{
			switch (state)
			{
				case TrialState.NonActivate:
					if (MessageBox.Show("Activate trial version?",
										"Recar2.SDK",
										MessageBoxButtons.YesNo) == DialogResult.Yes)
					{
						return true;
					}
					break;
				case TrialState.Activated:
					MessageBox.Show(string.Format("Trial version: days left: {0}.", (int)trailLeft.TotalDays),
									"Recar2.SDK");
					break;
				case TrialState.Expired:
					MessageBox.Show("Trial period expired.",
									"Recar2.SDK");
					break;
			}

			return false;
		}

		#region Miscellaneous

		private void CheckInitialized()
		{
			// Tests _core, which is set from the moment Initialize creates the core until Dispose
			// or a failed initialization.
			if (_core == null)
			{
				throw new InvalidOperationException("Core not initialized.");
			}
		}

		private void CoreNumberRecognized(object sender, NumberRecognizedEventArgs args)
		{
			// Recognitions without a decision context are ignored entirely: no log entry, no
			// image, no callbacks.
			DecisionContext context = args.DecisionContext.Value;
			if (context == null)
			{
				return;
			}
			Log.Info(context.VideoChannel.ChannelName + ": number recognized: " + context.PlateNumberData.Text + ".");

			string filename = string.Empty;
			// An image is saved only when storage is enabled and the context carries image data;
			// the directory is created on demand.
			if (ImageStorageEnabled && context.ImageData.HasValue)
			{
				try
				{
					if (!Directory.Exists(ImageStoragePath))
					{
						Directory.CreateDirectory(ImageStoragePath);
					}

					DateTime ctime = DateTime.Now;
					// The name is day-month-year-hour-minute-second-plate-channel in local time,
					// with unpadded fields and a one-based channel, so plate A123BC on channel Id
					// 0 at 09:07:02 ends in 9-7-2-A123BC-1.jpeg.
					filename = Path.Combine(ImageStoragePath, string.Format("{0}-{1}-{2}-{3}-{4}-{5}-{6}-{7}.jpeg", ctime.Day, ctime.Month,
                                            ctime.Year, ctime.Hour, ctime.Minute, ctime.Second, context.PlateNumberData.Text, context.VideoChannel.Id+1));

                    _imageSaveService.Save(context.ImageData.Value, filename);
				}
				catch (Exception ex) when (!ex.IsCritical())
				{
					// Save errors are logged, and the callbacks and event below still run.
					Log.Error("Error saving image.", ex);
				}
			}

			try
			{
				// Each native callback gets its own struct carrying its registered State. The
				// camera id stays zero-based, and the timestamp is whole Unix seconds of the best
				// frame in UTC, so 90.9 seconds after the epoch becomes 90.
				foreach (CallbackItem item in _callbackItems)
				{
					CallbackRecarSolution solution = 
					new CallbackRecarSolution
					{
						State = item.State,
						_EventId = args.EventId,
						_CameraId = context.VideoChannel.Id,
						_Number = context.PlateNumberData.Text,
						_NumberType = context.PlateNumberData.NumberType,
						_TimeStamp = (long) (context.PlateNumberData.BestFrameTimeStamp.ToUniversalTime() -
											 new DateTime(1970, 1, 1, 0, 0, 0, 0)).TotalSeconds,
						_MovementDirection = (int) context.MovementDirection
					};

					// A callback with a null delegate is skipped; the struct is passed by
					// reference, with its strings marshalled as UTF-16 pointers.
					item.Callback?.Invoke(ref solution);
				}

				// The event is copied to a local before the null test, so an unsubscribe between
				// the test and the call cannot leave it null.
				NumberRecognizedHandler nr = NumberRecognized;

				if (nr != null)
				{
					// The file name is empty when no image was saved.
					nr(new RecarSolution(args, filename));
				}
				else if (!_callbackItems.Any())
				{
					// Logged only when neither the managed event nor any native callback has a
					// listener.
					Log.Debug("No NumberRecognized handler registered.");
				}
			}
			catch (Exception ex) when (!ex.IsCritical())
			{
				// A throwing callback or handler stops the remaining ones for this plate; the
				// error is logged and not passed back to the core.
				Log.Error(string.Format("Error invoking NumberRecognized(new RecarSolution({0}, {1}, {2})).",
										context.VideoChannel.Id, context.PlateNumberData.Text, filename), ex);
			}
		}

		/// <summary>
		/// Pairs a native callback with the caller's state value from registration.
		/// </summary>
		[ComVisible(false)]
		private struct CallbackItem
		{
			public readonly RecognizedCallback Callback;
			public readonly long State;

			public CallbackItem(RecognizedCallback callback, long state)
			{
				Callback = callback;
				State = state;
			}
		}

		/// <summary>
		/// The StdCall signature that native callbacks must match; it receives a reference to
		/// CallbackRecarSolution.
		/// </summary>
		[ComVisible(false)]
		[UnmanagedFunctionPointer(CallingConvention.StdCall)]
#pragma warning disable RCS1213 // Remove unused member declaration.
		private delegate void RecognizedCallback([In] ref CallbackRecarSolution number);
#pragma warning restore RCS1213 // Remove unused member declaration.

		/// <summary>
		/// Sequential layout fixes the field order the native side reads: State, EventId, CameraId,
		/// two UTF-16 string pointers, TimeStamp and MovementDirection.
		/// </summary>
		[ComVisible(false)]
		[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
		private struct CallbackRecarSolution
		{
			public long State;
			public long _EventId;
			public int _CameraId;

			[MarshalAs(UnmanagedType.LPWStr)]
			public string _Number;

			[MarshalAs(UnmanagedType.LPWStr)]
			public string _NumberType;

			public long _TimeStamp;
			public int _MovementDirection;
		}

		#endregion
	}
}
