using Dalledor.Algebra.Matrix;

namespace Dalledor.Geometry.ND {
    /// <summary>
    /// Вектор в N-мерном пространстве.
    /// </summary>
    public interface IVectorNd : IGeometryObject {
        /// <summary>
        /// Доступ к координатам вектора.
        /// </summary>
        /// <param name="idx">Индекс координаты.</param>
        /// <returns>Значение координаты.</returns>
        double this[int idx] { get; }
        /// <summary>
        /// Столбец координат вектора.
        /// </summary>
        Column CoordinateArray { get; }
        /// <summary>
        /// Длина вектора.
        /// </summary>
        double Magnitude { get; }
    }
}
