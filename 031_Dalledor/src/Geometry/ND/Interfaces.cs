namespace Dalledor.Geometry.ND {
    using Algebra.Matrix;
    using CoordinateSystem;

    /// <summary>
    /// Объект, который имеет связь с системой координат.
    /// </summary>
    public interface IGeometryObject {
        /// <summary>
        /// Система координат, к которой привязан объект.
        /// </summary>
        ICoordinateSystem CoordinateSystem { get; }
    }


    /// <summary>
    /// A set of points in some coordinate system. IsContainse tells whether the given point belongs
    /// to it.
    /// </summary>
    public interface IGeometrySet : IGeometryObject {
        bool IsContainse(IPointNd point);
    }

    /// <summary>
    /// Интерфейс, буфер, выбранной гиперплоскости.
    /// </summary>
    public interface IHyperPlane : IGeometrySet {
        /// <summary>
        /// Точка, принадлежащая гиперплоскости.
        /// </summary>
        IPointNd Point { get; }
        /// <summary>
        /// Нормаль к гиперплоскости.
        /// </summary>
        IVectorNd Normal { get; }
    }
}
