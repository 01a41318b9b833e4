using System;

namespace Recar2
{
    /// <summary>
    /// Определяет методы распознавания номера.
    /// </summary>
    [Flags]
    public enum RecognitionMethod
    {
        /// <summary>
        /// Используется стандартный алгоритм распознавания.
        /// </summary>
        Standard = 1,

        /// <summary>
        /// Используется модель OCR на основе LPRNet.
        /// </summary>
        LPRNet = 2,

        /// <summary>
        /// Используется как стандартный алгоритм, так и LPRNet.
        /// </summary>
        StandardAndLPRNet = 3
    }
}
