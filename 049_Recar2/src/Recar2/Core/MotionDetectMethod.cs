using System.ComponentModel;
using Dalledor.Localization;

namespace Recar2.Core
{
    /// <summary>
    /// Перечень вариантов методов детектора движения.
    /// </summary>
    [LocalizationScope("Recar2.Core.MotionDetectMethod")]
    public enum MotionDetectMethod
    {
        /// <summary>
        /// Отключено
        /// </summary>
        [StringId("None")]
        [Description("Отключено")]
        None = 0,

        /// <summary>
        /// Анализ видео
        /// </summary>
        [StringId("VideoProcessing")]
        [Description("Анализ видео")]
        VideoProcessing = 1,

        /// <summary>
        /// Внешние датчики
        /// </summary>
        [StringId("ExternalPlugin")]
        [Description("Внешние датчики")]
        ExternalPlugin = 2,

        /// <summary>
        /// Анализ видео или Внешние датчики
        /// </summary>
        [StringId("VideoProcessingOrExternalPlugin")]
        [Description("Анализ видео или Внешние датчики")]
        VideoProcessingOrExternalPlugin = 3,
    }
}
