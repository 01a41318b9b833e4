using System;

namespace Recar2
{
    /// <summary>
    /// Определяет доступные варианты стратегии распознавания.
    /// </summary>
    public enum ProcessingStrategy
    {
        /// <summary>
        /// Устаревший вариант. Не использовать.
        /// </summary>
        [Obsolete("Не использовать. Устарела.")]
        Base,

        /// <summary>
        /// Стандартный вариант.
        /// </summary>
        PreLocalization,

        /// <summary>
        /// Упрощенный алгоритм поиска номеров.
        /// </summary>
        Lite,

        /// <summary>
        /// Новый алгоритм поиска зон на основе detection-модели YOLO.
        /// </summary>
        YoloLocalization
    }
}
