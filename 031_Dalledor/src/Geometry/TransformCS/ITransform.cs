using Dalledor.Geometry.CoordinateSystem;
using Dalledor.Geometry.ND;

namespace Dalledor.Geometry.TransformCS {
    /// <summary>
    /// Преобразование между системами координат.
    /// </summary>
    public interface ITransform {       
        /// <summary>
        /// Система координат до преобразоания.
        /// </summary>
        ICoordinateSystem InitialCs { get; }
        /// <summary>
        /// Система координат, в которой происходят преобразования.
        /// </summary>
        ICoordinateSystem FinalCs { get; }

        /// <summary>
        /// Преобразование точки.
        /// </summary>
        /// <param name="point">Точка в начальной системе координат.</param>
        /// <returns>Точка в конечной системе координат.</returns>
        IPointNd Transform(IPointNd point);

        /// <summary>
        /// Преобразование вектора.
        /// </summary>
        /// <param name="point">Вектор в начальной системе координат.</param>
        /// <returns>Вектор в конечной системе координат.</returns>
        IVectorNd Transform(IVectorNd point);
    }
}
