using Dalledor.Algorithms;
using Dalledor.Imaging;


namespace Recar2.Algorithms
{
    /// <summary>
    ///   Интерфейс розыска движущихся объектов
    /// </summary>
    public interface IMotionAlg : IAlgorithm
    {
        /// <summary>
        ///   Коэффициент движения
        /// </summary>
        double MotionCoeff { get; }

        /// <summary>
        ///   Определяет движение
        /// </summary>
        /// <param name="matrix"> Исходное изображение. </param>
        /// <returns> Момент движения </returns>
        MotionResult Process(Matrix matrix);
    }
}
