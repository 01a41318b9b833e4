using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Dalledor;
using Dalledor.Diagnostics.Logs;
using Dalledor.OpenVINO;
using Dalledor.Verify;

namespace Recar2.Models
{
    /// <summary>
    /// Инстанс модели Open Vino.
    /// </summary>
    public sealed class OpenVinoModel: IDisposable
    {
        private static readonly ILog Log = LogManager.GetCurrentClassLog();

        /// <summary>
        /// Сжатые данные Xml-модели OpenVino.
        /// </summary>
        private readonly byte[] _data;

        /// <summary>
        /// Сжатые веса модели OpenVino.
        /// </summary>
	    private readonly byte[] _weights;

        /// <summary>
        /// Инстанс OpenVino сети.
        /// </summary>
        /// <value>
        /// Объекта класса <see cref="Network" />.
        /// </value>
        [CanBeNull]
        public Dalledor.OpenVINO.Network CnnNetwork { get; private set; }

        /// <summary>
        /// Инстанс Ovi исполняемой сети.
        /// </summary>
        /// <value>
        /// Объекта класса <see cref="ExecutableNetwork" />.
        /// </value>
        [CanBeNull]
        public ExecutableNetwork ExecutableNetwork { get; private set; }

        /// <summary>
        /// Информация о загруженной сети OpenVino.
        /// </summary>
        /// <value>
        /// Объекта класса <see cref="NetworkInfo" />.
        /// </value>
        [CanBeNull]
        public NetworkInfo NetworkInfo { get; private set; }

        /// <summary>
        /// Инициализирующая строка (алфавит) модели OpenVino.
        /// </summary>
        /// <value>
        /// Список строк, представляющих символы OpenVino модели.
        /// </value>
        [NotNull]
        public IReadOnlyList<string> Vocabulary { get; }

        /// <summary>
        /// Описание преобразований над простейшими символами.
        /// </summary>
        /// <value>
        /// Словарь пар: ключ - заменяемый символ; значение - заменяющий символ.
        /// </value>
        [NotNull]
        public IReadOnlyDictionary<string, string> ReplaceSymbols { get; }

        /// <summary>
        /// Строковое представление типа устройства выполнения модели OpenVino.
        /// </summary>
        /// <value>
        /// Строковое представление типа устройства выполнения.
        /// </value>
        [NotNull]
        public string Device
        {
            get; set;
        }

        /// <summary>
        /// Параметры запуска модели на выполнении.
        /// </summary>
        /// <value>
        /// Описание параметров запуска модели. Ключ - имя параметра; значение - значение параметра.
        /// </value>
        public IReadOnlyDictionary<string, string> DeviceParameters { get; set; }

        /// <summary>
        /// Тип декодирования распознанной модели.
        /// </summary>
        /// <value>
        /// Тип <see cref="OpenVinoModelDecoderType" />.
        /// </value>
        public OpenVinoModelDecoderType ModelEncoderType { get; }

        /// <summary>
        /// Коллекция инстансов класса <see cref="IOpenVinoStencil" /> (распознаваемые символы).
        /// </summary>
        /// <value>
        /// Коллекция инстансов <see cref="IOpenVinoStencil" /> (распознаваемые символы). Ключ - имя символа; значение - сам символ.
        /// </value>
        [NotNull]
        public IReadOnlyDictionary<string, IOpenVinoStencil> StencilsCollection { get; }

        /// <summary>
        /// Регулярное выражение для проверки соответствия составленного в процессе декодирования выходного символьного
        /// массива формату номерного знака.
        /// </summary>
        /// <value>
        /// Регулярное выражение.
        /// </value>
        [NotNull]
        public Regex ModelRegex { get; }

        /// <summary>
        /// Тип номера распознанной модели Open Vino.
        /// </summary>
        [CanBeNull]
        public PlateLineType PlateLineType { get; }

        /// <summary>
        /// Инициализирует новый экземпляр класса <see cref="OpenVinoModel"/>.
        /// </summary>
        /// <param name="id">Индентификатор модели.</param>
        /// <param name="version">Версия модели OpenVINO.</param>
        /// <param name="plateLineType">Тип номерного знака</param>
        /// <param name="vocabulary">Список строк, представляющих все управляющие и простейшие символы OpenVino модели.</param>
        /// <param name="replaceSymbols">Описание преобразований над простейшими символами.</param>
        /// <param name="openVinoModelEncoder">Тип декодирования распознанной модели.</param>
        /// <param name="stencilsCollection">Коллекция инстансов класса <see cref="IOpenVinoStencil" /> (распознаваемые символы).</param>
        /// <param name="modelRegex">Регулярное выражение для проверки соответствия составленного в процессе декодирования выходного символьного массива формату номерного знака.</param>
        /// <param name="data">Сжатые данные Xml-модели OpenVino.</param>
        /// <param name="weights">Сжатые веса модели OpenVino.</param>
        /// <exception cref="ArgumentNullException"><paramref name="id" /> is <see langword="null" />.</exception>
        /// <exception cref="ArgumentException"><paramref name="id" /> is empty or contains only white-space characters.</exception>
        internal OpenVinoModel([NotNull] string id, [CanBeNull] string version, PlateLineType plateLineType, [NotNull] IReadOnlyList<string> vocabulary,
            [NotNull] IReadOnlyDictionary<string, string> replaceSymbols, OpenVinoModelDecoderType openVinoModelEncoder,
            [NotNull] IReadOnlyDictionary<string, IOpenVinoStencil> stencilsCollection, [NotNull] Regex modelRegex,
            [NotNull, ItemNotNull] byte[] data, [NotNull, ItemNotNull] byte[] weights)
        {
            Argument.IsNeitherNullNorWhitespace(id, "id");

            Id = id;
            Version = version;
            Vocabulary = vocabulary;
            ReplaceSymbols = replaceSymbols;
            _data = data;
            _weights = weights;
            // Defaults to CPU; OpenVinoModelInfo.LinkToModel overwrites it with the configured
            // device before initialization.
            Device = "CPU";
            ModelEncoderType = openVinoModelEncoder;
            StencilsCollection = stencilsCollection;
            ModelRegex = modelRegex;
            PlateLineType = plateLineType;
        }

        /// <summary>
        /// Индентификатор модели.
        /// </summary>
        /// <value>
        /// Строка, содержащая индентификатор модели.
        /// </value>
        [NotNull]
        public string Id { get; }

        /// <summary>
        /// Версия модели OpenVINO.
        /// </summary>
        [CanBeNull]
        public string Version { get; }

        /// <summary>
        /// Gets a value indicating whether this instance is disposed.
        /// </summary>
        /// <value>
        /// <see langword="True"/> if this instance is disposed; otherwise <see langword="False"/>.
        /// </value>
        public bool IsDisposed { get; private set; }

        /// <summary>
        /// Освобождает неуправляемые ресурсы.
        /// </summary>
        public void Dispose()
        {
            // IsDisposed is set before releasing so a second call returns immediately; a later
            // Initialize is refused by the same flag.
            if (IsDisposed)
                return;
            IsDisposed = true;
            CnnNetwork?.Dispose();
            ExecutableNetwork?.Dispose();
            CnnNetwork = null;
            ExecutableNetwork = null;
        }

        /// <summary>
        /// Метод инициализирует инстансы <see cref="ExecutableNetwork" />,
        /// <see cref="CnnNetwork" /> и <see cref="NetworkInfo" />.
        /// </summary>
        public void Initialize()
        {
            // Runs only in a 64-bit process and before disposal; otherwise it returns silently and
            // the networks stay null.
            if (!Environment.Is64BitProcess || IsDisposed)
                return;
            try
            {
                using (var ie = new Dalledor.OpenVINO.Core())
                {
                    CnnNetwork = ie.ReadNetwork(_data, _weights);
                    // Only an empty parameter map selects the overload without parameters; a null
                    // map takes the second branch and passes null on.
                    ExecutableNetwork = DeviceParameters?.Count == 0
                        ? ie.LoadNetwork(CnnNetwork, Device)
                        : ie.LoadNetwork(CnnNetwork, Device, DeviceParameters);
                    // NetworkInfo is parsed from the model XML after loading, so a loading failure
                    // leaves it unchanged.
                    NetworkInfo = NetworkInfo.Parse(_data);
                }
            }
            catch (Exception ex)
            {
                Log.Error("OpenVinoModel.Initialize failed.", ex);
            }
        }

        /// <summary>
        /// Освобождает потребляемые ресурсы.
        /// </summary>
        public void Deinitialize()
        {
            // Unlike Dispose this does not mark the instance disposed, so Initialize can load the
            // network again; NetworkInfo is kept.
            CnnNetwork?.Dispose();
            ExecutableNetwork?.Dispose();
            CnnNetwork = null;
            ExecutableNetwork = null;
        }

        /// <summary>
        /// Пытаемся загрузить модель. Если была возбуждена ошибка, по каким-то причинам модели не будет.
        /// </summary>
        public bool TryInitialize()
        {
            // Success means only that the executable network exists; it may also be left over from
            // an earlier successful call.
            Initialize();
            return ExecutableNetwork != null;
        }

        /// <summary>
        /// Вернуть инфомормацию об инстансе.
        /// </summary>
        public override string ToString()
        {
            // A null Version prints as an empty string, giving "v" with nothing after it.
            return $@"OpenVINO model: {Id} v{Version}";
        }
    }
}
