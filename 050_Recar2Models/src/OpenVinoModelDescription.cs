using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Dalledor;
using Dalledor.Diagnostics.Logs;
using Dalledor.Localization;

namespace Recar2.Models
{
    /// <summary>
    /// Описатель модели OpenVino.
    /// </summary>
    public sealed class OpenVinoModelDescription: ModelDescriptionBase
    {
        private static readonly ILog Log = LogManager.GetLog(typeof (OpenVinoModelDescription));

        /// <summary>
        /// Инициализирует новый инстанс класса <see cref="OpenVinoModelDescription"/>.
        /// </summary>
        /// <param name="container">Контейнер доступа к ресурсам, содержащим модели.</param>
        /// <param name="resourcesRoot">Папка размещения ресурсов.</param>
        /// <param name="decoder">Адаптер декодирования моделей.</param>
        /// <param name="id">Индентификатор модели.</param>
        /// <param name="version">Версия модели OpenVINO.</param>
        /// <param name="plateLineType">Тип номерного знака</param>
        /// <param name="nameSource">Локализуемый источник доступа к названию модели.</param>
        /// <param name="smallIcon">Адаптер доступа к ресурсу малой иконки.</param>
        /// <param name="largeIcon">Адаптер доступа к ресурсу большой иконки.</param>
        /// <param name="vocabulary">Коллекция строк, представляющих алфавит OpenVino модели.</param>
        /// <param name="replaceSymbolsDictionary">Описание преобразований над простейшими символами.</param>
        /// <param name="openVinoModelEncoderType">Тип декодирования распознанной модели.</param>
        /// <param name="stencilsCollection">Коллекция инстансов класса <see cref="IOpenVinoStencil" /> (распознаваемые символы).</param>
        /// <param name="modelRegex">Регулярное выражение для проверки соответствия составленного в процессе декодирования выходного символьного массива формату номерного знака.</param>
        /// <exception cref="ArgumentNullException"><paramref name="container" /> is <see langword="null" />.</exception>
        /// <exception cref="ArgumentNullException"><paramref name="resourcesRoot" /> is <see langword="null" />.</exception>
        /// <exception cref="ArgumentException"><paramref name="resourcesRoot" /> is empty or contains only white-space characters.</exception>
        /// <exception cref="ArgumentNullException"><paramref name="decoder" /> is <see langword="null" />.</exception>
        /// <exception cref="ArgumentNullException"><paramref name="id" /> is <see langword="null" />.</exception>
        /// <exception cref="ArgumentException"><paramref name="id" /> is empty or contains only white-space characters.</exception>
        /// <exception cref="ArgumentNullException"><paramref name="nameSource" /> is <see langword="null" />.</exception>
        /// <exception cref="ArgumentNullException"><paramref name="smallIcon" /> is <see langword="null" />.</exception>
        /// <exception cref="ArgumentNullException"><paramref name="largeIcon" /> is <see langword="null" />.</exception>
        /// <exception cref="ArgumentException">Ссылка на контейнер <paramref name="smallIcon" /> отличается от ссылки на контейнер <paramref name="container" />.</exception>
        /// <exception cref="ArgumentException">Ссылка на контейнер <paramref name="largeIcon" /> отличается от ссылки на контейнер <paramref name="container" />.</exception>
        internal OpenVinoModelDescription([NotNull] IModelResourcesContainer container,
            [NotNull] string resourcesRoot, [NotNull] IDecoder decoder,
            [NotNull] string id, [NotNull] string version, PlateLineType plateLineType, [NotNull] IStringSource nameSource,
            [NotNull] IStreamSource smallIcon, [NotNull] IStreamSource largeIcon,
            [NotNull] IReadOnlyCollection<string> vocabulary, [NotNull] IReadOnlyDictionary<string, string> replaceSymbolsDictionary,
            OpenVinoModelDecoderType openVinoModelEncoderType, [NotNull] IReadOnlyDictionary<string, IOpenVinoStencil> stencilsCollection,
            [NotNull] Regex modelRegex) :
                base(container, resourcesRoot, decoder, id, nameSource, smallIcon, largeIcon)
        {
            // Values are stored without checks; the base constructor validates container, ids,
            // name and icons.
            Version = version;
            PlateLineType = plateLineType;
            Alphabet = vocabulary;
            ReplaceSymbolsDictionary = replaceSymbolsDictionary;
            ModelDecoderType = openVinoModelEncoderType;
            StencilsCollection = stencilsCollection;
            ModelRegex = modelRegex;
        }

        /// <summary>
        /// Gets описание версии модели OpenVINO.
        /// </summary>
        /// <value>
        /// Строковое описание версии модели OpenVINO.
        /// </value>
        [NotNull]
        public string Version { get; }

        /// <summary>
        /// Gets the type of the plate line.
        /// </summary>
        /// <value>
        /// The type of the plate line.
        /// </value>
        public PlateLineType PlateLineType { get; }

        /// <summary>
        /// Gets замещающее описание преобразований над простейшими символами.
        /// </summary>
        /// <value>
        /// Словарь замещающих символов. Ключ - заменяемый символ, значение - заменяющий символ.
        /// </value>
        [NotNull]
        public IReadOnlyDictionary<string, string> ReplaceSymbolsDictionary { get; }

        /// <summary>
        /// Gets тип декодирования распознанной модели.
        /// </summary>
        /// <value>
        /// <see cref="OpenVinoModelDecoderType" />.
        /// </value>
        public OpenVinoModelDecoderType ModelDecoderType { get; }

        /// <summary>
        /// Gets коллекция инстансов класса <see cref="IOpenVinoStencil" /> (распознаваемые символы).
        /// </summary>
        /// <value>
        /// Коллекция инстансов <see cref="IOpenVinoStencil" /> (распознаваемые символы). Ключ - имя символа; значение - сам
        /// символ.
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
        /// Метод загрузки данных модели. В виде инстанса класса <see cref="OpenVinoModel" />.
        /// </summary>
        /// <returns>
        /// Загруженная модель OpenVino.
        /// </returns>
        /// <exception cref="ModelFormatException">Модель имеет некорректный формат.</exception>
        /// <exception cref="InvalidOperationException">Адаптер декодирования не был установлен.</exception>
        /// <exception cref="InvalidOperationException">Контейнер ресурсов не содержит данные для идентификатора модели.</exception>
        /// <exception cref="InvalidOperationException">Контейнер ресурсов не содержит метаданных для идентификатора модели.</exception>
        [NotNull]
        public OpenVinoModel Load()
        {
            // Model data is read before weights, and the context clears its buffers on leaving;
            // the built model keeps its own references to the arrays.
            using (var loadContext = new OpenVinoModelLoadContext(Decoder, this))
            {
                Log.Debug($"Loading Open VINO model {Id} started.");
                loadContext.LoadModelData();
                loadContext.LoadModelWeights();
                Log.Debug($"Loading Open VINO model {Id} completed.");
                // The returned model is not initialized; Initialize or TryInitialize must be
                // called before inference.
                return loadContext.BuildModel();
            }
        }
    }
}
