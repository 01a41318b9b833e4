using Dalledor.Algebra.Matrix;

namespace Dalledor.Geometry.ND {
    /// <summary>
    /// Точка в N-мерном пространстве.
    /// </summary>
    public interface IPointNd : IGeometryObject {
        /// <summary>
        /// Доступ к координатам n-мерного вектора.
        /// </summary>
        /// <param name="index">Индекс координаты.</param>
        /// <returns>Значение координаты.</returns>
        double this[int index] { get; }
        /// <summary>
        /// Матрица, столбцом которой является данная точка.
        /// </summary>
        Column ToColumn { get; }
        /// <summary>
        /// Радиус-вектор.
        /// </summary>
        IVectorNd RadiusVector { get; }
    }
}
