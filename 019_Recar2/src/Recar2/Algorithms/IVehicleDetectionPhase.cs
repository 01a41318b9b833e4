using Dalledor.IPL.Primitives;
using Dalledor.Imaging;
using Dalledor.Primitives;
using Recar2;
using System.Collections.Generic;

namespace Recar2.Algorithms
{
    /// <summary>
    ///     Объект фазы обработки входного видеопотока для обнаружения автомобиля.
    /// </summary>
    public interface IVehicleDetectionPhase : IPhase
    {

        /// <summary>
        ///     Получает наибольшую сторону нового обрабатываемого изображения.
        /// </summary>
        int BiggestSide { get; }

        /// <summary>
        ///     Переводит объект обнаружения в исходное состояние.
        /// </summary>
        void SetCountersToInitialState();

        /// <summary>
        ///     Проверяет фрагмент кадра на присутствие объекта.
        /// </summary>
        /// <param name="matrix">Матрица изображения.</param>
        /// <param name="roi">Фрагмент кадра.</param>
        DetectionResult Detect(Matrix matrix, Rectangle roi);

        /// <summary>
        ///     Проверяет фрагмент кадра на присутствие объекта.
        /// </summary>
        /// <param name="matrix">Матрица изображения.</param>
        /// <param name="mask">Маска фрагмента кадра.</param>
        DetectionResult Detect(Matrix matrix, BinaryMatrix mask);

        /// <summary>
        ///     Обнаружить движение.
        /// </summary>
        /// <param name="matrix">Матрица.</param>
        /// <param name="variants">Результат идентификации.</param>
        /// <returns>Результат обнаружения.</returns>
        bool DetectByVariants(Matrix matrix, IReadOnlyCollection<SRVariant> variants);
    }
}
