using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;

using Dalledor;

namespace Recar2.Com
{
	/// <summary>
	/// Представляет собой ИД действующего распознавания номеров
	/// </summary>
	[ComVisible(true)]
	[InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
	[Guid("CF4CA857-1ECD-46ff-AE31-3F088560CD5F")]
	public interface IVideoChannel
	{
		/// <summary>
		/// 〚<b>developer</b>〛Имя видеоканала
		/// </summary>
		string Name { get; }

		/// <summary>
		/// 〚<b>developer</b>〛Идентификатор видеоканала
		/// </summary>
		int Id { get; }

		/// <summary>
		/// 〚<b>developer</b>〛Определяет, работает ли видеоканал
		/// </summary>
		bool IsWorking { get; }

		/// <summary>
		/// 〚<b>developer</b>〛Определяет, обрабатывает видеоканал видеопоток или только отображает
		/// </summary>
		bool IsProcess { get; }

		/// <summary>
		/// 〚<b>developer</b>〛Сохраняет текущее изображение в файл
		/// </summary>
		/// <param name="filename">имя файла</param>
		/// <returns>Удалось ли сохранить изображение</returns>
		bool SaveCurrentImage(string filename);

		/// <summary>
		/// COM does not support overloads, so this overload is exported under a different name from
		/// the first SaveCurrentImage.
		/// </summary>
		bool SaveCurrentImage(string filename, string format);

		/// <summary>
		/// Switches motion handling for this channel on or off.
		/// </summary>
		void SetMotionState(bool state);

		/// <summary>
		/// 〚<b>developer</b>〛 Делает активными данные видеоканала
		/// </summary>
		void SetVideoSource();

		/// <summary>
		/// 〚<b>developer</b>〛Отправляет кадр в DispatchImageSource
		/// </summary>
		/// <param name="format">Формат изображения</param>
		/// <param name="data">Указатель на видеопоток</param>
		/// <param name="stride">Шаг</param>
		/// <param name="width">Ширина</param>
		/// <param name="height">Высота</param>
		void DispatchVideoFrame(int format, long data, int stride, int width, int height);

		/// <summary>
		/// Вызывает диалог настройки алгоритмов видеоканала
		/// </summary>
		void SetupAlgs();

		/// <summary>
		/// Вызывает диалог настройки видеоисточника
		/// </summary>
		void SetupVideoSource();

		/// <summary>
		/// Вызывает диалог настройки преобразования изображения
		/// </summary>
		void SetupTransformation();
	}

	/// <summary>
	/// Представляет собой ИД снимков распознавания номеров
	/// </summary>
	[ComVisible(true)]
	[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	[Guid("37597873-EE37-47F2-AC4A-BC2ACD894B61")]
	internal interface IImageCore
	{
		/// <summary>
		/// Производит распознавание номера на одном изображении с видеоканала
		/// </summary>
		/// <param name="channelNum">Идентификатор видеоканала</param>
		/// <param name="fNameToStore">Имя файла изображения (если файл сохраняется)</param>
		/// <param name="imgType">Тип файла изображения</param>
		/// <param name="quality">Качество сохранения изображения</param>
		/// <returns>Список распознанных номеров на снимке</returns>
		IPlatesList RecogOneImageFromCh(int channelNum, string fNameToStore = null, string imgType = "jpg",
										int quality = 85);
	}

	/// <summary>
	/// Представляет собой список распознанных номеров
	/// </summary>
	[ComVisible(true)]
	[InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
	[Guid("1772B4B0-AB26-40ED-895C-46391B9B27D0")]
	public interface IPlatesList
	{
		/// <summary>
		/// Количество распознанных номеров
		/// </summary>
		int Length { get; }

		/// <summary>
		/// Получение данных о номере на снимке 
		/// </summary>
		/// <param name="i">Позиция в списке</param>
		/// <returns>Данные о распознанном номере</returns>
		IRecarSolution GetPlate(int i);
	}

	/// <summary>
	/// Представляет собой ИД с информацией о распознанном номере
	/// </summary>
	[ComVisible(true)]
	[InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
	[Guid("620E1044-CF91-4854-801F-F78977D78D27")]
	public interface IRecarSolution
	{
		/// <summary>
		/// Идентификатор записи
		/// </summary>
		long EventId { get; }

		/// <summary>
		/// Идентификатор видеоканала
		/// </summary>
		int CameraId { get; }

		/// <summary>
		/// Распознанный номер
		/// </summary>
		string Number { get; }

		/// <summary>
		/// Тип номера
		/// </summary>
		string NumberType { get; }

		/// <summary>
		/// Время (UTC) распознавания
		/// </summary>
		DateTime TimeStamp { get; }

		/// <summary>
		/// Направление движения транспорта
		/// </summary>
		int MovementDirection { get; }

		/// <summary>
		/// Имя файла, в котором содержится снимок
		/// </summary>
		string ImageFileName { get; }

		/// <summary>
		/// Save the distinct image in file.
		/// </summary>
		/// <param name="filename">Name of the file.</param>
		void SaveImageToFile(string filename);
	}

	/// <summary>
	/// Интерфейс для работы с ядром распознавания
	/// </summary>
	[ComVisible(true)]
	[InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
	[Guid("6A339D70-B1CC-426B-ACE9-F23083037357")]
	public interface IVideoCore:IDisposable
	{
		/// <summary>
		/// 統合ログサブシステムを使うかどうか。
		/// デフォルトは、<see langword="false" />です。
		/// </summary>
		bool UseIntegratedLogSubsystem { get; set; }

		/// <summary>
		/// ログを格納するディレクトリ。デフォルトのパスは、カレントです。
		/// </summary>
		string LogDirectory { get; set; }

		/// <summary>
		/// 構成のファイルパス。<see cref="Constants.RecarConfigurationFilename" />を見て下さい
		/// </summary>
		string ConfigFilename { get; set; }

		/// <summary>
		/// ビデオチャンネルの個数
		/// </summary>
		int VideoProcessChannelCount { get; set; }

		/// <summary>
		/// 表示専用ビデオチャンネルの個数
		/// </summary>
		int VideoOnlyViewChannelCount { get; set; }

		/// <summary>
		/// 認識したプレート番号を大文字のラテン文字に変換するかどうか。
		/// </summary>
		bool ConvertPlateToCapsLatin { get; set; }

		/// <summary>
		/// 認識したプレートに対応するピクチャを保存するパス。
		/// </summary>
		string ImageStoragePath { get; set; }

		/// <summary>
		/// 認識したプレートに対応するピクチャを保存することを
		/// 有効にするかどうか。
		/// </summary>
		bool ImageStorageEnabled { get; set; }

		/// <summary>
		/// コアのコンポーネントはすでに初期化された。
		/// </summary>
		bool IsInitialized { get; }

		/// <summary>
		/// 統合ログサブシステムにより使われる
		/// テスト-デバッグエントリを出すかどうか。
		/// </summary>
		bool Advanced { get; set; }

		/// <summary>
		/// Must be called before Initialize to have any effect on that core.
		/// </summary>
		void AllowTrial();

		/// <summary>
		/// コアコンポーネントを初期化する
		/// </summary>
		/// <exception cref="FileNotFoundException">ファイルはありませんハードロックUSBが見つからないか、不正な仕様のいずれかです。</exception>
		/// <exception cref="ApplicationException">ビデオパイプラインはすでに初期化された。</exception>
		/// <exception cref="LicenseException">このモジュールのコアコンポーネントを使用するのに認可されていません。</exception>
		/// <exception cref="MissingMethodException">認可はビデオパイプラインのコアコンポーネントを使用するためにサポートされていない方法を使用するモジュール企てのために与えられます。</exception>
		void Initialize();

		/// <summary>
		/// Redeclared so that it appears on the dispatch interface for COM clients.
		/// </summary>
		void Dispose();

		/// <summary>
		/// <paramref name="callback"/>戻り呼び出しを登録する<br />
		/// コアがプレートを確認したときそれは起こされます。
		/// </summary>
		void RegisterNumberRecognizedCallback(
			[In][MarshalAs(UnmanagedType.FunctionPtr)] long callback, long state);

		/// <summary>
		/// 指定したビデオチャンネルを返します。
		/// </summary>
		/// <param name="channel">要求されたビデオチャンネルのインデックス。</param>
		IVideoChannel GetVideoChannel(int channel);

		/// <summary>
		/// 指定したビデオチャンネルが使用できるかどうかを返します。
		/// </summary>
		/// <param name="channel">調べられるビデオチャンネルのインデックス。</param>
		bool VideoChannelExists(int channel);

		/// <summary>
		/// 指定したピデオチャンネルの入力を使用可能にします。
		/// </summary>
		/// <param name="channel">要求されたビデオチャンネルのインデックス。</param>
		void SetVideoSource(int channel);

		/// <summary>
		/// ビデオパイプラインの入力を開始します。
		/// </summary>
		void Start();

		/// <summary>
		/// ビデオパイプラインの入力を停止します。
		/// </summary>
		void Stop();

		/// <summary>
		/// Only valid after Initialize; channel selects the core channel.
		/// </summary>
		void SetMotionState(int channel, bool val);

		/// <summary>
		/// <paramref name="channel"/>のDispatchImageSourceにフレームを送ります
		/// </summary>
		void DispatchVideoFrame(int channel, int format, long data, int stride, int width, int height);

		/// <summary>
		/// DIBピクチャを<paramref name="filename"/>に保存する<br />
		/// ビデオチャンネルの画像は使用可能でなければなりません:
		/// <see cref="GetVideoChannel"/>でdevice<paramref name="channel"/>を得、
		/// そしてメソッド<see cref="IVideoChannel.SetVideoSource"/>で情報源を設定します。
		/// </summary>
		/// <param name="channel">写真を取るビデオチャンネルのインデックス 画像が<see cref="GetVideoChannel"/>で使用可能でなければなりません。</param>
		/// <param name="filename">画像が保存されるべきファイル名。</param>
		void MakeImageSnapshot(int channel, string filename);

		/// <summary>
		/// These affect only channel forms that already exist.
		/// </summary>
		void SetVideoFormsLocked(bool value);
		/// <summary>
		/// Can be called before Initialize to decide whether the forms are created at start.
		/// </summary>
		void SetVideoFormsVisible(bool isVisibled);
		void SetVideoFormsTopMost(bool value);

		/// <summary>
		/// プラグインの構成と全ビデオチャンネルの構成を変更できる<br />
		/// ダイアログを表示する。
		/// </summary>
		DialogResult ShowSetupForm();

		/// <summary>
		/// Only valid after Initialize; channel selects the core channel.
		/// </summary>
		DialogResult ShowAlgSetupForm(int channel);

		/// <summary>
		/// ログフォームを表示する
		/// </summary>
		void ShowLogForm();

		/// <summary>
		/// ログフォームを閉じる
		/// </summary>
		void HideLogForm();

		/// <summary>
		/// 現在のプラグイン構成をそのファイルに保存する。
		/// </summary>
		void SaveSettings();

		/// <summary>
		/// ファイルから以前に格納したプラグイン構成を読み込む
		/// </summary>
		void LoadSettings();

		/// <summary>
		/// 現在のプラグイン構成の部の名前を返します。
		/// </summary>
		string[] GetSettingSections();

		/// <summary>
		/// 指定した部と現在のプラグイン構成のパラメータの名前を返します<br />
		/// パラメータは内部構成の名前です。
		/// </summary>
		/// <param name="section">構成の部の名前。</param>
		string[] GetSettingNames(string section);

		/// <summary>
		/// 指定した部と現在のプラグイン構成のパラメータの名前を返します。<br />
		/// パラメータは概観で表示される文書名です。
		/// </summary>
		/// <param name="section">構成の部の名前。</param>
		string[] GetSettingDisplayNames(string section);

		/// <summary>
		/// 現在のプラグイン構成の指定した部からの指定したパラメータの説明を返します。
		/// </summary>
		/// <param name="section">構成の部の名前。</param>
		/// <param name="name">構成のパラメータの名前。</param>
		string GetSettingDescription(string section, string name);

		/// <summary>
		/// 現在のプラグイン構成の指定した部からの指定したパラメータの値を返します。
		/// </summary>
		/// <param name="section">構成の部の名前。</param>
		/// <param name="name">構成のパラメータの名前。</param>
		object GetSettingValue(string section, string name);

		/// <summary>
		/// Applies the change immediately. Unknown names or wrong value types are reported as
		/// ArgumentException.
		/// </summary>
		void SetSettingValue(string section, string name, object value);
	}
}
