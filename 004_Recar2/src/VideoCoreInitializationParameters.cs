using Dalledor;
using Recar2.Core;
using Recar2.Internals;

namespace Recar2
{
    /// <summary>
    /// Содержит параметры инициализации <see cref="VideoCore"/>
    /// </summary>
    [PublicAPI]
    public sealed class VideoCoreInitializationParameters : BaseCoreInitializationParameters
    {
        #region fields

        /// <summary>
        /// The backing fields let the constructor assign the defaults of 16 without passing through
        /// the range checks in the setters.
        /// </summary>
        private int _videoProcessChannelCount;
        private int _videoOnlyViewChannelCount;

        #endregion

        #region public properties

        /// <summary>
        /// Возвращает или задает количество видеоканалов, для обработки событий.
        /// Доступное значение диапазона от 0 до 16 включительно.
        /// Значения вне диапазона вызовут ошибку.
        /// </summary>
        public int VideoProcessChannelCount
        {
            get => _videoProcessChannelCount;

            set
            {
                Verify.Argument.IsInRange(
                    0,
                    value,
                    16,
                    nameof(value)
                );

                _videoProcessChannelCount = value;
            }
        }

        /// <summary>
        /// Возвращает или задает количество видеоканалов, только для просмотра видеопотока.
        /// Доступное значение диапазона от 0 до 16 включительно.
        /// Значения вне диапазона вызовут ошибку.
        /// </summary>
        public int VideoOnlyViewChannelCount
        {
            get => _videoOnlyViewChannelCount;

            set
            {
                Verify.Argument.IsInRange(
                    0,
                    value,
                    16,
                    nameof(value)
                );

                _videoOnlyViewChannelCount = value;
            }
        }

        /// <summary>
        /// Возвращает или задает значение, использовать ли обнаружение видеоисточников других поставщиков информации о видео.
        /// </summary>
        public bool LookupVideoSources { get; set; }

        #endregion

        #region public .ctor

        /// <summary>
        /// Инициализирует новый экземпляр класса <see cref="VideoCoreInitializationParameters"/> со значениями полей "по умолчанию".
        /// </summary>
        public VideoCoreInitializationParameters()
        {
            _videoProcessChannelCount = 16;
            _videoOnlyViewChannelCount = 16;
            LookupVideoSources = true;
        }

        #endregion

        #region internal methods

        /// <summary>
        /// Image processing channels are always set to 0, because this core handles only video. The
        /// base values are written after the channel counts.
        /// </summary>
        internal override void SaveTo(KernelInitializationParameters parameters)
        {
            parameters.ImageProcessChannelCount = 0;
            parameters.VideoProcessChannelCount = VideoProcessChannelCount;
            parameters.VideoOnlyViewChannelCount = VideoOnlyViewChannelCount;

            base.SaveTo(parameters);
        }

        #endregion
    }
}
