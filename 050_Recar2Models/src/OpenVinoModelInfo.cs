using System.Collections.Generic;
using Dalledor;
using Dalledor.Verify;

namespace Recar2.Models
{
    /// <summary>
    /// Класс контейнера информации об OpenVino модели.
    /// </summary>
    public class OpenVinoModelInfo
    {
        /// <summary>
        /// Индентификатор OpenVino модели.
        /// </summary>
        /// <value>
        /// Строка, содержащая индентификатор модели.
        /// </value>
        [NotNull]
        public string Id => Description.Id;

        /// <summary>
        /// Флаг, показывающий, что модель активна.
        /// </summary>
        /// <value>
        /// <see langword="True" /> - если модель активна (можно производить инференс), иначе <see langword="False" />.
        /// </value>
        public bool IsEnabled { get; set; }

        /// <summary>
        /// Вес модели.
        /// </summary>
        /// <value>
        /// Вес модели — float - число.
        /// </value>
        public float Weight { get; set; }

        /// <summary>
        /// Загружает алфавит, обрабатываемый моделью.
        /// </summary>
        /// <value>
        /// Возвращает список строк символов
        /// </value>
        [NotNull]
        public IReadOnlyCollection<string> Vocabulary => Description.Alphabet;

        /// <summary>
        /// Словарь символов замещения.
        /// </summary>
        /// <value>
        /// Словарь пар - (ключ - строка; значение - строка)
        /// </value>
        [NotNull]
        public IReadOnlyDictionary<string, string> ReplaceSymbols => Description.ReplaceSymbolsDictionary;

        /// <summary>
        /// Версия модели OpenVINO.
        /// </summary>
        /// <value>
        /// Строковое описание версии модели OpenVINO.
        /// </value>
        [NotNull]
        public string Version => Description.Version;

        /// <summary>
        /// Описание моели OpenVino.
        /// </summary>
        /// <value>
        /// <see cref="OpenVinoModelDescription" />.
        /// </value>
        [NotNull]
        public OpenVinoModelDescription Description { get; }

        /// <summary>
        /// Модель OpenVino.
        /// </summary>
        /// <value>
        /// <see cref="OpenVinoModel" />.
        /// </value>
        [CanBeNull]
        public OpenVinoModel Model { get; private set; }

        /// <summary>
        /// Строковое представление типа устройства выполнения модели OpenVino.
        /// </summary>
        /// <value>
        /// Строковое представление типа устройства выполнения.
        /// </value>
        public string Device { get; set; }

        /// <summary>
        /// Параметры запуска модели на выполнении.
        /// </summary>
        /// <value>
        /// Описание параметров запуска модели. Ключ - имя параметра; значение - значение параметра.
        /// </value>
        [CanBeNull]
        public IReadOnlyDictionary<string, string> DeviceParameters { get; set; }

        #region Private & Internal members
        /// <summary>
        /// Инициализирует новый инстанс класса <see cref="OpenVinoModelInfo" />.
        /// </summary>
        /// <param name="description">Описание моели OpenVino.</param>
        /// <exception cref="ArgumentNullException"><paramref name="description" /> is <see langword="null" />.</exception>
        public OpenVinoModelInfo(OpenVinoModelDescription description)
        {
            // The device defaults to CPU until set; it is handed to the model only when
            // LinkToModel runs.
            Argument.IsNotNull(description, "description");
            Description = description;
            Device = "CPU";
        }

        /// <summary>
        /// Метод связывает описание моели <see cref="OpenVinoModelDescription" /> и модель <see cref="OpenVinoModel" />.
        /// </summary>
        /// <param name="model">Модель OpenVino <see cref="OpenVinoModel" />.</param>
        /// <exception cref="ArgumentNullException"><paramref name="model" /> is <see langword="null" />.</exception>
        /// <exception cref="ArgumentException">Существует конфликт типов модели (Неправильное декодирование модели)</exception>
        public void LinkToModel(OpenVinoModel model)
        {
            Argument.IsNotNull(model, "model");
            // A model is accepted only when its Id matches the description exactly, ordinal and
            // case-sensitive.
            Argument.IsTrue(model.Id == Description.Id, "model", "Загруженная модель не походит под описание.");

            Model = model;
            // Device and parameters are copied at link time; changing them afterwards does not
            // reach the model until it is linked again.
            Model.Device = Device;
            // A null parameter map reaches OpenVinoModel.Initialize and takes the overload with
            // parameters there.
            Model.DeviceParameters = DeviceParameters;
        }
        #endregion
    }
}
