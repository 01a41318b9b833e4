/*
 * Wraps the base core's kernel for video processing. The constructor subscribes to kernel
 * recognitions and Disposing removes that subscription. Initialize can load video source factories
 * from plugin assemblies on disk before base initialization, and Start and Stop drive the kernel.
 * Each recognition with an unblocked decision gets a per-channel number and is repackaged, with
 * copies of the frame, plate image and linked frames, into a NumberRecognized event. The
 * last-frame methods read from a cache built over the kernel's channels and either save the frame
 * to a file or return it as a Bitmap or as bytes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using System.Windows.Forms;
using Dalledor;
using Dalledor.AppServices;
using Dalledor.Diagnostics;
using Dalledor.Diagnostics.Logs;
using Dalledor.FFmpeg;
using Dalledor.Framework;
using Dalledor.Imaging;
using Dalledor.IPL;
using Dalledor.Localization;
using Dalledor.Setup;
using Dalledor.Video;
using Dalledor.Video.FFmpeg.WinForms;
using Recar2.Algorithms;
using Recar2.Core;
using Recar2.Core.UI;
using Recar2.Imaging;
using Recar2.Internals;

namespace Recar2
{
    /// <summary>
    /// Класс для запуска и обработки видеопотоков на основе основного ядра.
    /// </summary>
    [PublicAPI]
    public sealed class VideoCore : BaseCore
    {
        #region fields

        /// <summary>
        /// File names skipped during plugin lookup. They are compared with the default string
        /// comparer against the bare file name, so the match is exact and case-sensitive.
        /// </summary>
        private static readonly IReadOnlyList<string> ExcludedAssemblies = new[]
        {
            "dalledor.video.ipconf.dll",
        };

        private static readonly ILog Log = LogManager.GetLog(typeof(VideoCore));

        private readonly KernelUIConfiguration _kernelUIConfiguration;
        private readonly IPlateImageEnhancer _plateImageEnhancer;
        private readonly IPlateBoundsInflater _plateBoundsInflater;
        private readonly ILastFrameImageCache _lastFrameImageCache;
        private readonly ImageSaveService _imageSaveService;

        /// <summary>
        /// Per-channel recognition counters keyed by VideoChannel.Id. Only the recognition handler
        /// reads or writes them, and entries are never removed.
        /// </summary>
        private readonly Dictionary<int, long> _eventCounter = new Dictionary<int, long>();

        #endregion

        #region public events

        /// <summary>
        /// Событие о детектировании движения.
        /// </summary>
        public event EventHandler<MotionDetectedEventArgs> MotionDetected
        {
            // Subscribers are attached to the kernel's event directly; this class neither raises
            // nor filters motion events.
            add => _kernel.MotionDetected += value;
            remove => _kernel.MotionDetected -= value;
        }

        /// <summary>
        /// Событие об обнаружении/распознавании знака.
        /// </summary>
        public event EventHandler<NumberRecognizedEventArgs> NumberRecognized;

        #endregion

        #region private properties

        /// <summary>
        /// When the base holds no VideoCoreInitializationParameters, a new default instance is
        /// returned on every read, and LookupVideoSources then reads as true.
        /// </summary>
        private VideoCoreInitializationParameters InitializationParameters
            => base.InitializationParameters as VideoCoreInitializationParameters ?? new VideoCoreInitializationParameters();

        #endregion

        #region public properties

        /// <summary>
        /// Менеджер видеопотоков.
        /// </summary>
        public VideoSourceManager VideoManager => _kernel.VideoManager;

        #endregion

        #region public .ctor

        /// <summary>
        /// Инициализирует новый экземпляр класса <see cref="VideoCore"/> с
        /// использованием специфических для видеопотоков параметров инициализации.
        /// </summary>
        /// <param name="parameters">Параметры инициализации.</param>
        public VideoCore(VideoCoreInitializationParameters parameters = null)
            : base(parameters ?? new VideoCoreInitializationParameters())
        {
            _imageSaveService = ImageSaveService.Instance;
            _plateImageEnhancer = new PlateImageEnhancer(ParametersSource.Create(PlateImageEnhancerParameters.Defaults));
            _plateBoundsInflater = new PlateBoundsInflater(ParametersSource.Create(PlateBoundsInflaterParameters.Defaults));
            // The cache is built over the kernel's channel collection, which the base constructor
            // has already made available through _kernel.
            _lastFrameImageCache = new LastFrameImageCache(_kernel.VideoChannels);
            _kernelUIConfiguration = new KernelUIConfiguration();
            // This is the subscription that Disposing removes; the two must stay paired.
            _kernel.NumberRecognized += KernelOnNumberRecognized;
        }

        #endregion

        #region protected methods

        /// <inheritdoc />
        protected override void Disposing()
        {
            _kernel.NumberRecognized -= KernelOnNumberRecognized;
        }

        #endregion

        #region public methods

        /// <inheritdoc />
        public override void Initialize()
        {
            // Factories are registered first, so they are already in VideoManager by the time base
            // initialization runs.
            if (InitializationParameters.LookupVideoSources)
            {
                foreach (var videoSourceFactory in LookupVideoSourceFactories())
                {
                    _kernel.VideoManager.RegisterVideoSourceProvider(videoSourceFactory);
                }
            }

            base.Initialize();
        }

        /// <summary>
        /// Запускает процесс видеообработки.
        /// </summary>
        public void Start()
        {
            _kernel.StartAsync();
        }

        /// <summary>
        /// Останавливает процесс видеообработки.
        /// </summary>
        public void Stop()
        {
            _kernel.StopAsync();
        }

        /// <summary>
        /// Сохранить один кадр из потока видеоканала.
        /// </summary>
        /// <param name="videoChannelId">Id видеоканала. (Не из экземпляра класса <see cref="IVideoChannel"/>, а из видимого в настройках.)</param>
        /// <param name="filename">Имя файла, в который будет сохранено изображение.</param>
        /// <param name="format">Формат сохраняемого изображения ("jpg", "png", ...). Если значение не задано, определяется по расширению файла.</param>
        /// <returns>true, если получения кадра прошла успешно, иначе - false.</returns>
        public bool MakeImageSnapshot(int videoChannelId, string filename, string format = null)
        {
            // A null or blank file name throws here, outside the try, so it is not turned into a
            // false result.
            Verify.Argument.IsNeitherNullNorWhitespace(filename, nameof(filename));

            try
            {
                using (var imageData = new Reference<ImageData>())
                {
                    // The frame is saved while the reference is still held, and the using block
                    // releases it only after Save returns.
                    _lastFrameImageCache.TryGetLastFrame(videoChannelId, imageData);
                    _imageSaveService.Save(imageData.Value, filename, format);
                    return true;
                }
            }
            catch (Exception e) when (!e.IsCritical())
            {
                Log.Error($"{nameof(VideoCore)}.{nameof(MakeImageSnapshot)} failed", e);
                return false;
            }
        }

        /// <summary>
        /// Сохранить один кадр из потока видеоканала.
        /// </summary>
        /// <param name="videoChannelId">Id видеоканала. (Не из экземпляра класса <see cref="IVideoChannel"/>, а из видимого в настройках.)</param>
        /// <param name="lastFrame">Выходное <see cref="Image"/>. Переменная <see cref="Image"/> из этого метода содержит механизмы, требующие ручную очистку ресурсов с помощью метода <see cref="IDisposable.Dispose()"/>.</param>
        /// <returns>Флаг удачного полученния кадра</returns>
        public bool TryGetLastFrame(int videoChannelId, out Bitmap lastFrame)
        {
            try
            {
                using (var imageData = new Reference<ImageData>())
                {
                    // A frame is used only when the cache reports success and the reference really
                    // holds data. Otherwise the out value is null and false is returned.
                    if (_lastFrameImageCache.TryGetLastFrame(videoChannelId, imageData) && imageData.HasValue)
                    {
                        var value = imageData.Value;

                        // Bitmap-format frames are read straight from native memory: Slice0.Stride
                        // bytes are copied from the slice pointer into a managed buffer, inside
                        // the using block and before the reference is released.
                        if (value.Format.FormatType == ImageDataFormatType.Bitmap)
                        {
                            var bits = new byte[value.Slice0.Stride];
                            var slice0 = value.Slice0;
                            Marshal.Copy(slice0.Pointer, bits, 0, bits.Length);
                            // The MemoryStream is left open because a GDI+ Bitmap built from a
                            // stream needs that stream for its lifetime. The caller owns the
                            // returned Bitmap and must dispose it.
                            lastFrame = new Bitmap(new MemoryStream(bits, 0, bits.Length));
                        }
                        else
                        {
                            // Any other format is compressed first, and the Bitmap is decoded from
                            // the compressed bytes.
                            var compressedImage = DalledorImageDataCompressor.Instance.Compress(value).ImageData;
                            lastFrame = new Bitmap(new MemoryStream(compressedImage, 0, compressedImage.Length));
                        }

                        return true;
                    }

                    lastFrame = null;
                    return false;
                }
            }
            catch (Exception e) when (!e.IsCritical())
            {
                Log.Error($"{nameof(VideoCore)}.{nameof(TryGetLastFrame)} failed", e);
                lastFrame = null;
                return false;
            }
        }

        /// <summary>
        /// Сохранить один кадр из потока видеоканала.
        /// </summary>
        /// <param name="videoChannelId">Id видеоканала. (Не из экземпляра класса <see cref="IVideoChannel"/>, а из видимого в настройках.)</param>
        /// <param name="lastFrameData">Выходное <see cref="byte"/>[]</param>
        /// <returns>Флаг удачного полученния кадра</returns>
        public bool TryGetLastFrame(int videoChannelId, out byte[] lastFrameData)
        {
            try
            {
                using (var imageData = new Reference<ImageData>())
                {
                    // Same lookup as the Bitmap overload, but the bytes are returned undecoded.
                    // For Bitmap-format frames that is the raw copied buffer; otherwise it is the
                    // compressor's output.
                    if (_lastFrameImageCache.TryGetLastFrame(videoChannelId, imageData) && imageData.HasValue)
                    {
                        var value = imageData.Value;

                        if (value.Format.FormatType == ImageDataFormatType.Bitmap)
                        {
                            var bits = new byte[value.Slice0.Stride];
                            var slice0 = value.Slice0;
                            Marshal.Copy(slice0.Pointer, bits, 0, bits.Length);
                            lastFrameData = bits;
                        }
                        else
                        {
                            var compressedImage = DalledorImageDataCompressor.Instance.Compress(value).ImageData;
                            lastFrameData = compressedImage;
                        }


                        return true;
                    }

                    // Returns false with a null array when no frame is cached for the channel.
                    lastFrameData = null;
                    return false;
                }
            }
            catch (Exception e) when (!e.IsCritical())
            {
                Log.Error($"{nameof(VideoCore)}.{nameof(TryGetLastFrame)} failed", e);
                lastFrameData = null;
                return false;
            }
        }

        /// <summary>
        /// Асинхронно сохранить один кадр из потока видеоканала.
        /// </summary>
        /// <param name="videoChannelId">Id видеоканала. (Не из экземпляра класса <see cref="IVideoChannel"/>, а из видимого в настройках.)</param>
        /// <param name="filename">Имя файла, в который будет сохранено изображение.</param>
        /// <param name="format">Формат сохраняемого изображения ("jpg", "png", ...). Если значение не задано, определяется по расширению файла.</param>
        /// <returns>true, если получения кадра прошла успешно, иначе - false.</returns>
        public async Task<bool> MakeImageSnapshotAsync(int videoChannelId, string filename, string format = null)
        {
            Verify.Argument.IsNeitherNullNorWhitespace(filename, nameof(filename));

            try
            {
                using (var imageData = new Reference<ImageData>())
                {
                    _lastFrameImageCache.TryGetLastFrame(videoChannelId, imageData);
                    // With ConfigureAwait(false) the rest of the method need not resume on the
                    // caller's context. The using block keeps the frame reference until the
                    // asynchronous save has finished.
                    await _imageSaveService.SaveAsync(imageData.Value, filename, format).ConfigureAwait(false);
                    return true;
                }
            }
            catch (Exception e) when (!e.IsCritical())
            {
                Log.Error($"{nameof(VideoCore)}.{nameof(MakeImageSnapshotAsync)} failed", e);
                return false;
            }
        }

        /// <summary>
        /// Создает интерфейсы видеоканалов для настройки.
        /// </summary>
        /// <param name="helpProvider">Файл помощи.</param>
        /// <returns>Коллекция объектов <see cref="ISetupControl"/>.</returns>
        public IReadOnlyCollection<ISetupControl> GetSetupControls(HelpProvider helpProvider)
        {
            // Setup controls and the multi-video form share the single KernelUIConfiguration
            // created in the constructor.
            return _kernel.GetSetupControls(_kernelUIConfiguration, helpProvider);
        }

        /// <summary>
        /// Создает многоканальную форму отображения для запущенных видеоканалов.
        /// </summary>
        /// <param name="channelNum">Количество каналов на форме.</param>
        /// <returns>Возвращает экземпляр созданной формы.</returns>
        public Form CreateMultiVideoForm(int channelNum)
        {
            return _kernel.CreateMultiVideoForm(_kernelUIConfiguration, channelNum);
        }

        /// <summary>
        /// Отобразить интерфейс настройки видеоканала.
        /// </summary>
        /// <param name="owner">Отображаемое окно владельца.</param>
        /// <param name="channel">Конфигурируемый видеоканал.</param>
        /// <returns>Одно из значений перечисления <see cref="DialogResult"/>.</returns>
        public DialogResult ShowAlgsSetupForm(IWin32Window owner, IVideoChannel channel)
        {
            Verify.Argument.IsNotNull(channel, nameof(channel));
            return channel.ShowAlgsSetupForm(owner);
        }

        /// <summary>
        /// Отобразить интерфейс настройки изображений видеоканала.
        /// </summary>
        /// <param name="channel">Конфигурируемый видеоканал.</param>
        /// <param name="owner">Отображаемое окно владельца.</param>
        public void SetupTransformation(IVideoChannel channel, IWin32Window owner = null)
        {
            Verify.Argument.IsNotNull(channel, nameof(channel));

            // A null context means the channel offers no image transform setup, and nothing is
            // shown.
            var context = channel.CreateDefaultImageTransformSetupContext();
            if (context != null)
            {
                channel.SetupTransformation(context, owner);
            }
        }

        /// <summary>
        /// Обработать кадр видеоисточника.
        /// </summary>
        /// <param name="channelNum">Id регистрации видеоисточника.</param>
        /// <param name="filename"> </param>
        /// <param name="imgType"> </param>
        /// <param name="quality"> </param>
        [Obsolete("Non supported.")]
        public IEnumerable<ExtPlateNumber> ProcessFrame(int channelNum, string filename = null, string imgType = "jpg", int quality = 85)
        {
            // Always throws, whatever the arguments.
            throw new NotSupportedException();
        }

        #endregion

        #region private methods

        /// <summary>
        /// Runs for every kernel recognition. Missing or blocked decisions are dropped before
        /// counting. Otherwise the channel's counter starts at 0 on first use and is incremented,
        /// so the first event of channel 5 gets Id 1 and the next gets 2. The increment happens
        /// even when nobody is subscribed, so the Ids seen by a subscriber that joins later can
        /// skip numbers.
        /// </summary>
        private void KernelOnNumberRecognized(object sender, RecognizedEventArgs args)
        {
            var reference = args.Decision;
            if (!reference.HasValue)
            {
                return;
            }

            if (reference.Value.IsBlocked)
            {
                return;
            }

            if (!_eventCounter.TryGetValue(args.VideoChannel.Id, out var counter))
            {
                _eventCounter.Add(args.VideoChannel.Id, 0);
            }

            counter = ++_eventCounter[args.VideoChannel.Id];

            // The event is read into a local once, so the null check and the call see the same
            // invocation list even if handlers change on another thread.
            var eventHandler = NumberRecognized;
            if (eventHandler == null)
            {
                Log.Warn($"{args.VideoChannel.ChannelName}: event {nameof(NumberRecognized)} not contained subscribers.");
                return;
            }

            try
            {
                // The context reference lives only for the call and is disposed as soon as the
                // handlers return, so a handler must copy anything it needs to keep.
                using (var context = CreateDecisionContext(args))
                {
                    eventHandler(this, new NumberRecognizedEventArgs(_eventCounter[args.VideoChannel.Id], context));
                }

                Log.Info($"{args.VideoChannel.ChannelName}: event {nameof(NumberRecognized)} (Id: {_eventCounter[args.VideoChannel.Id]}) processed [{args.Decision}].");
            }
            catch (Exception e) when (!e.IsCritical())
            {
                Log.Error($"{args.VideoChannel.ChannelName}: event {nameof(NumberRecognized)} (Id: {_eventCounter[args.VideoChannel.Id]}) processed fail [{args.Decision}].", e);
            }
        }

        /// <summary>
        /// Builds a context from data copied into a DecisionContextResources owned by this call. It
        /// always copies the decision. When FrameInfo is present it also copies the full frame and
        /// a plate crop produced with the enhancer and inflater from the constructor. Returns null
        /// only for null args.
        /// </summary>
        private Reference<DecisionContext> CreateDecisionContext(RecognizedEventArgs args)
        {
            if (args == null)
            {
                return null;
            }

            var resources = new DecisionContextResources();

            try
            {
                args.Decision.CopyTo(resources.Decision);

                if (args.FrameInfo != null)
                {
                    args.FrameInfo.FrameImageReference.CopyTo(resources.ImageData);
                    // The boolean result is not used, so resources.PlateImageData goes into the
                    // context whether or not a plate image was produced.
                    PlateImageHelper.TryGetPlateImageData(
                        args.FrameInfo.FrameImageReference,
                        args.Decision.Value.Plate.Bounds,
                        _plateImageEnhancer,
                        _plateBoundsInflater,
                        resources.PlateImageData
                    );
                }

                // The movement direction is read from the original decision value, not from the
                // copy in resources.
                var movementDirection = ConvertMovement(args.Decision.Value.MovementDirection);

                resources.SetContext(new DecisionContext(
                    resources.Decision,
                    movementDirection,
                    resources.ImageData,
                    args.VideoChannel,
                    resources.PlateImageData,
                    GetLinkedVideoFrames(args, resources)
                ));
            }
            catch
            {
                resources.Release();
                throw;
            }

            return Reference.Create(resources);
        }

        /// <summary>
        /// Maps the algorithm enum to the public one: Up becomes BottomUp, Down becomes TopDown,
        /// and any other value becomes Undefined.
        /// </summary>
        private MovementDirection ConvertMovement(Recar2.Algorithms.MovementDirection movement)
        {
            switch (movement)
            {
                case Algorithms.MovementDirection.Up:
                    return MovementDirection.BottomUp;
                case Algorithms.MovementDirection.Down:
                    return MovementDirection.TopDown;
                default:
                    return MovementDirection.Undefined;
            }
        }

        private static IReadOnlyList<LinkedVideoFrame> GetLinkedVideoFrames(RecognizedEventArgs args, DecisionContextResources resources)
        {
            // Null or empty input returns a shared empty array without touching resources.
            if (args.LinkedVideoFrames == null || args.LinkedVideoFrames.Count == 0)
            {
                return Dalledor.Framework.Preallocated<LinkedVideoFrame>.EmptyArray;
            }

            var result = new LinkedVideoFrame[args.LinkedVideoFrames.Count];
            var referenceFrames = new Reference<LinkedVideoFrame>[args.LinkedVideoFrames.Count];
            // The reference array is handed to resources before the loop. References created
            // before a failing copy are therefore already held by resources when
            // CreateDecisionContext's catch releases them.
            resources.LinkedVideoFrames = referenceFrames;

            for (int i = 0; i < result.Length; i++)
            {
                referenceFrames[i] = new Reference<LinkedVideoFrame>();
                args.LinkedVideoFrames[i].CopyTo(referenceFrames[i]);
                result[i] = referenceFrames[i].Value;
            }

            // Returns a read-only wrapper over the frame values; the references that hold them
            // stay stored in resources.
            return Array.AsReadOnly(result);
        }

        /// <summary>
        /// Discovers image source factories by reflection and returns the created instances in load
        /// order; an empty list results when nothing loads.
        /// </summary>
        private static IEnumerable<IImageSourceFactory> LookupVideoSourceFactories()
        {
            var factories = new LinkedList<IImageSourceFactory>();

            // Scans the directory returned by DirectoryNameGenerator.FromAssemblyLocation for
            // "dalledor.video*.dll" files, minus the excluded names. Each file has its own try, so
            // one bad assembly does not stop the others.
            foreach (var fileName in Directory.GetFiles(DirectoryNameGenerator.FromAssemblyLocation(), "dalledor.video*.dll").Where(x => !ExcludedAssemblies.Contains(Path.GetFileName(x))))
            {
                try
                {
                    var assembly = Assembly.LoadFrom(fileName);
                    // The plugin's localized strings are loaded before its types are inspected.
                    Locales.LoadFromAssembly(assembly);
                    var types = assembly.GetTypes();

                    foreach (var type in types)
                    {
                        // The interface is matched by simple name, so any interface called
                        // IImageSourceFactory qualifies. Abstract types and types without such an
                        // interface are skipped.
                        if (type.GetInterface(nameof(IImageSourceFactory)) == null || type.IsAbstract)
                        {
                            continue;
                        }

                        // Picks the public instance constructor with the fewest parameters. For a
                        // type with none, First throws, and the general catch ends processing of
                        // the rest of that assembly. Factories already added from it stay in the
                        // list.
                        var constructor = type.GetConstructors(BindingFlags.Public | BindingFlags.Instance).OrderBy(x => x.GetParameters().Length).First();
                        var parameters = constructor.GetParameters();
                        var args = new ArrayList(parameters.Length);

                        if (parameters.Length >= 1)
                        {
                            // Together with OptionalParamBinding below, Type.Missing lets the
                            // first parameter take its declared default value.
                            args.Add(Type.Missing);
                        }

                        if (parameters.Length >= 2)
                        {
                            // Only a trailing params array gets an explicit argument. For a
                            // constructor (options, params IExtension[] extensions), the arguments
                            // become Type.Missing and an empty IExtension[0].
                            var lastParameterInfo = parameters[parameters.Length - 1];

                            if (lastParameterInfo.GetCustomAttributes(typeof(ParamArrayAttribute), false).Length > 0 /* params Class[] parameter */)
                            {
                                // The FFmpeg factory is recognised by its declaring type name. It
                                // receives a decoder codec context factory and then a one-element
                                // UI extension array, three arguments in all.
                                if (constructor.DeclaringType.Name == "FFmpegImageSourceFactory")
                                {
                                    var uiExtensions = new FFmpegImageSourceConfigurationUIExtension[] { new FFmpegImageSourceConfigurationUIExtension() };
                                    args.Add(new DecoderCodecContextFactory());
                                    args.Add(uiExtensions);
                                }
                                else
                                {
                                    var extensions = Array.CreateInstance(lastParameterInfo.ParameterType.GetElementType(), 0);
                                    args.Add(extensions);
                                }
                            }
                        }

                        // The argument list is built to fit the chosen constructor's shape;
                        // Invoke's binding decides whether it is accepted, and a mismatch lands in
                        // the general catch.
                        var instance = (IImageSourceFactory)constructor.Invoke(
                            BindingFlags.CreateInstance | BindingFlags.OptionalParamBinding,
                            null,
                            args.ToArray(),
                            CultureInfo.InvariantCulture
                        );

                        Log.DebugFormat("Загружен видеоисточник: {0} ({1}).", instance.ToString(), instance.Description);
                        factories.AddLast(instance);
                    }
                }
                catch (ReflectionTypeLoadException e)
                {
                    // Joins every loader exception message into one line, each prefixed with ", ".
                    // A FileNotFoundException that carries a fusion log adds it too, giving for
                    // example ", msgA, msgB, Fusion Log: ...".
                    var message = string.Empty;

                    foreach (var item in e.LoaderExceptions)
                    {
                        message += ", " + item.Message;
                        if (item is FileNotFoundException fileNotFoundException && !string.IsNullOrEmpty(fileNotFoundException.FusionLog))
                        {
                            message += ", Fusion Log: " + fileNotFoundException.FusionLog;
                        }
                    }

                    Log.Error("Не удалось загрузить сборку с видеоисточником (" + fileName + ").", e);

                    Log.Error($"Count Loader Exceptions:{e.LoaderExceptions.Length}");
                    Log.Error(message);
                }
                catch (Exception e) when (!e.IsCritical())
                {
                    Log.Error("Ошибка загрузки сборки с видеоисточником (" + fileName + ").", e);
                }
            }

            return factories;
        }

        #endregion
    }

    /// <summary>
    /// Методы расширения <see cref="VideoCore"/> для удобной работы с классом.
    /// </summary>
    public static class VideoCoreExtensions
    {
        /// <summary>
        /// Открывает окно параметров настройки.
        /// </summary>
        /// <param name="core">Объект ядра.</param>
        /// <param name="owner">Объект владельца окна параметров настройки.</param>
        /// <returns>Одно из значений <see cref="DialogResult"/>, представляющее, как завершилось окно формы.</returns>
        public static DialogResult ShowSetupForm(this VideoCore core, IWin32Window owner = null)
        {
            // Throws for a null core before any UI is created.
            Verify.Argument.IsNotNull(core, nameof(core));

            // The form gets a new HelpProvider, the system message box font and DPI auto-scaling.
            // It is disposed once the modal dialog closes.
            using (var setupForm = new SetupForm(core.GetSetupControls(new HelpProvider())) { Font = SystemFonts.MessageBoxFont, AutoScaleMode = AutoScaleMode.Dpi })
            {
                return setupForm.ShowDialog(owner);
            }
        }
    }
}
