namespace Dalledor.Geometry._2D {
    using ND;
    using CoordinateSystem;
    /// <summary>
    /// Система координат 2D пространства
    /// </summary>
    public interface ICoordinateSystem2D : ICoordinateSystem {
        /// <summary>
        /// 2D factories, added to the N-dimensional ones it inherits.
        /// </summary>
        IPoint2D CreatePoint2D();

        IPoint2D CreatePoint2D(double x, double y);

        IVector2D CreateVector2D();

        IVector2D CreateVector2D(double x, double y);
    }

    /// <summary>
    /// Двухмерный объект, связанный с двухмерной системой координат
    /// </summary>
    public interface IGeometryObject2D : IGeometryObject {
        /// <summary>
        /// Hides IGeometryObject.CoordinateSystem with its 2D-typed version.
        /// </summary>
        ICoordinateSystem2D CoordinateSystem {
            get;
        }
    }

    /// <summary>
    /// Двухмерная точка, принадлежащая определенной системе координат
    /// </summary>
    public interface IPoint2D : IPointNd {
        #region public members

        /// <summary>
        /// Координата X 
        /// </summary>
        double X {
            get;
        }

        /// <summary>
        /// Координата Y
        /// </summary>
        double Y {
            get;
        }

        /// <summary>
        /// Hides IPointNd.RadiusVector with a 2D vector. IPoint2D does not derive from
        /// IGeometryObject2D, so its CoordinateSystem stays the N-dimensional one.
        /// </summary>
        IVector2D RadiusVector {
            get;
        }

        #endregion
    }

    /// <summary>
    /// Двухмерный вектор.
    /// </summary>
    public interface IVector2D : IVectorNd, IGeometryObject2D {
        double X {
            get;
        }

        double Y {
            get;
        }
    }
}
