using System;
using System.Linq;
using Dalledor;
using Dalledor.Verify;

namespace Recar2.Models
{
    /// <summary>
    /// Контекст загрузки модели OpenVino из <see cref="OpenVinoModelDescription" />.
    /// </summary>
    internal sealed class OpenVinoModelLoadContext: IDisposable
    {
        /// <summary>
        /// Holds the decoded buffers between the load steps; each step may run only once per
        /// context.
        /// </summary>
        private readonly OpenVinoLoadContext _openVinoLoadContext;

        /// <summary>
        /// Инициализиует новый экземпляр класса <see cref="OpenVinoModelLoadContext" />.
        /// </summary>
        /// <param name="decoder">Адаптер декодирования модели.</param>
        /// <param name="modelDescription">Описатель модели OpenVino <see cref="OpenVinoModelDescription" />.</param>
        /// <exception cref="ArgumentNullException"><paramref name="decoder" /> is <see langword="null" />.</exception>
        /// <exception cref="ArgumentNullException"><paramref name="modelDescription" /> is <see langword="null" />.</exception>
        public OpenVinoModelLoadContext([NotNull] IDecoder decoder, [NotNull] OpenVinoModelDescription modelDescription)
        {
            Argument.IsNotNull(decoder, "decoder");
            Argument.IsNotNull(modelDescription, "modelDescription");

            Decoder = decoder;
            ModelDescription = modelDescription;
            _openVinoLoadContext = new OpenVinoLoadContext();
        }

        /// <summary>
        /// Описатель модели OpenVino.
        /// </summary>
        /// <value>
        /// <see cref="OpenVinoModelDescription" />.
        /// </value>
        public OpenVinoModelDescription ModelDescription { get; }

        /// <summary>
        /// Адаптер декодирования модели.
        /// </summary>
        /// <value>
        /// <see cref="IDecoder" />.
        /// </value>
        private IDecoder Decoder { get; }

        /// <summary>
        /// Контейнер ресурсов, в которых содержатся модели.
        /// </summary>
        public IModelResourcesContainer Container => ModelDescription.Container;

        /// <summary>
        /// Индентификатор модели.
        /// </summary>
        /// <value>
        /// Строка, содержащая индентификатор модели.
        /// </value>
        public string ModelId => ModelDescription.Id;

        /// <summary>
        /// Тип номерного знака.
        /// </summary>
        /// <value>
        /// Тип номерного знака.
        /// </value>
        public PlateLineType PlateLineType => ModelDescription.PlateLineType;

        /// <summary>
        /// Версия модели OpenVINO.
        /// </summary>
        /// <value>
        /// Строковое описание версии модели OpenVINO.
        /// </value>
        public string Version => ModelDescription.Version;

        /// <summary>
        /// Коллекция строк, представляющих алфавит OpenVino модели.
        /// </summary>
        /// <value>
        /// Коллекция алфавита OpenVino модели.
        /// </value>
        public System.Collections.Generic.IReadOnlyCollection<string> Vocabulary => ModelDescription.Alphabet;

        /// <summary>
        /// Описание преобразований над простейшими символами.
        /// </summary>
        /// <value>
        /// Описание преобразований над простейшими символами.
        /// </value>
        public System.Collections.Generic.IReadOnlyDictionary<string, string> ReplaceSymbolsDictionary
            => ModelDescription.ReplaceSymbolsDictionary;

        /// <summary>
        /// Коллекция инстансов класса <see cref="IOpenVinoStencil" /> (распознаваемые символы).
        /// </summary>
        /// <value>
        /// Коллекция инстансов <see cref="IOpenVinoStencil" /> (распознаваемые символы).
        /// </value>
        public System.Collections.Generic.IReadOnlyDictionary<string, IOpenVinoStencil>  StencilsCollection => ModelDescription.StencilsCollection;

        /// <summary>
        /// Регулярное выражение для проверки соответствия составленного в процессе декодирования выходного символьного
        /// массива формату номерного знака.
        /// </summary>
        /// <value>
        /// Регулярное выражение.
        /// </value>
        public System.Text.RegularExpressions.Regex ModelRegex => ModelDescription.ModelRegex;

        /// <summary>
        /// Метод загружает данные модель.
        /// </summary>
        /// <exception cref="InvalidOperationException">Данные модели уже загружены.</exception>
        public void LoadModelData()
        {
            // Repeating a load step throws InvalidOperationException instead of silently replacing
            // the buffer.
            Dalledor.Verify.State.IsTrue(_openVinoLoadContext.Data == null, "Данные модели уже загружены.");
            // The resource name is "net" plus the decoder postfix, so the decoder decides which
            // stored form is read; weights use "data" the same way.
            var modelXmlUri = Container.CombineUri(ModelDescription.ResourcesRoot, "net" + Decoder.GetPostfix());
            _openVinoLoadContext.Data = GetDecodedBytes(modelXmlUri);
        }

        /// <summary>
        /// Метод загружает данные весов модели.
        /// </summary>
        /// <exception cref="InvalidOperationException">Данные весов модели уже загружены.</exception>
        public void LoadModelWeights()
        {
            Dalledor.Verify.State.IsTrue(_openVinoLoadContext.Weights == null, "Веса модели уже загружены.");
            var modelWeightsUri = Container.CombineUri(ModelDescription.ResourcesRoot, "data" + Decoder.GetPostfix());
            _openVinoLoadContext.Weights = GetDecodedBytes(modelWeightsUri);
        }

        /// <summary>
        /// Opens the resource, decodes it and reads it to the end; both streams are closed even
        /// when reading fails.
        /// </summary>
        private byte[] GetDecodedBytes(string resourceUri)
        {
// ReSharper disable AssignNullToNotNullAttribute
            using (var stream = Container.Open(resourceUri, true))
            using (var decodedStream = Decoder.Decode(stream))
            {
                return OpenVinoModelLoaderUtility.ReadAllBytesFromStream(decodedStream);
            }
        }

        /// <summary>
        /// Метод создает и возвращает экземпляр класса <see cref="OpenVinoModel" />.
        /// </summary>
        /// <exception cref="InvalidOperationException">Данные модели не загружены.</exception>
        /// <exception cref="InvalidOperationException">Веса модели не загружены.</exception>
        public OpenVinoModel BuildModel()
        {
            // Both buffers must be loaded first; the order between the two load steps itself is
            // not enforced.
            Dalledor.Verify.State.IsTrue(_openVinoLoadContext.Data != null, "Данные модели не загружены.");
            Dalledor.Verify.State.IsTrue(_openVinoLoadContext.Weights != null, "Веса модели не загружены.");
            return _openVinoLoadContext.BuildModel(this);
        }

        /// <summary>
        /// Метод освобождает данные контекста.
        /// </summary>
        public void Dispose()
        {
            _openVinoLoadContext.Dispose();
        }

        /// <summary>
        /// Внутренний класс для контекста загрузки данных.
        /// </summary>
        private class OpenVinoLoadContext: IDisposable
        {
            /// <summary>
            /// Сжатые веса модели OpenVino.
            /// </summary>
            internal byte[] Weights { get; set; }

            /// <summary>
            /// Сжатые данные Xml-модели OpenVino.
            /// </summary>
            internal byte[] Data { get; set; }

            /// <summary>
            /// Метод формирует инстанс модели OpenVino.
            /// </summary>
            /// <exception cref="ArgumentNullException">Данные и веса модели не загружены.</exception>
            /// <returns>
            /// Возвращает инстанс класса <see cref="OpenVinoModel" />.
            /// </returns>
            /// <param name="loadContext">Контекст загрузки модели.</param>
            public OpenVinoModel BuildModel([NotNull] OpenVinoModelLoadContext loadContext)
            {
                // Repeats the outer checks as argument errors, so calling it directly without data
                // fails with ArgumentNullException.
                Argument.IsNotNull(Weights, "Weights");
                Argument.IsNotNull(Data, "Data");
                Argument.IsNotNull(loadContext, "loadContext");

                // The vocabulary is copied into a list, while the other collections and both byte
                // arrays are shared with the description and context.
                return new OpenVinoModel(loadContext.ModelId, loadContext.Version, loadContext.PlateLineType,
                    loadContext.Vocabulary.ToList(), loadContext.ReplaceSymbolsDictionary, loadContext.ModelDescription.ModelDecoderType,
                    loadContext.StencilsCollection, loadContext.ModelRegex, Data, Weights);
            }

            /// <summary>
            /// Метод освобождает данные.
            /// </summary>
            public void Dispose()
            {
                // Only drops references; the model built from these arrays keeps them alive.
                Weights = null;
                Data = null;
            }
        }
    }
}
