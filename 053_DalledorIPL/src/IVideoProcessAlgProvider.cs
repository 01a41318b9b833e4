using System.Collections.Generic;
using Dalledor.IPL.Settings;
using Dalledor.Setup;
using Dalledor.Imaging;
using Dalledor.Video;

namespace Dalledor.IPL
{
    /// <summary>
    /// Видео-источник с возможностью работать с алгоритмом видео-обработки.
    /// </summary>
    public interface IVideoProcessAlgProvider
    {
        /// <summary>
        /// Наименование алгоритма 
        /// </summary>
        string AlgorithmName { get; }

        /// <summary>
        /// Обработчик изображений
        /// </summary>
        IVideoFrameProcessor Processor { get; }

        /// <summary>
        /// Конфигурация алгоритма видео-обработки.
        /// </summary>
        IVideoProcessAlgConfiguration Configuration { get; set; }


        /// <summary>
        /// Строковое наименование
        /// </summary>
        string DisplayName { get; set; }


        /// <summary>
        /// Элементы управления алгоритмом
        /// </summary>
        IEnumerable<ISetupControl> CreateSetupControls(IImageProvider source);

        /// <summary>
        /// Обрабоать фотографию
        /// </summary>
        bool Process(IImageMatrix input, IImageMatrix output);

        /// <summary>
        /// The result is an IVideoProcessAlgConfiguration, so it can be assigned back through the
        /// Configuration setter.
        /// </summary>
        IVideoProcessAlgConfiguration CreateDefaultConfiguration();

        /// <summary>
        /// Any reference to this member raises a compiler warning because of the Obsolete
        /// attribute.
        /// </summary>
        [System.Obsolete]object Alg { get; }
    }
}
