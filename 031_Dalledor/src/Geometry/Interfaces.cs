namespace Dalledor.Geometry {
    using Algorithms;
    using Geometry.ND;
    using Algebra.Matrix;
    using CoordinateSystem;
    using TransformCS;

    /// <summary>
    /// Adds factories for 3D points and vectors to the N-dimensional ones it inherits.
    /// </summary>
    public interface ICoordinateSystem3D : ICoordinateSystem {
        IPoint3D CreatePoint3D();

        IPoint3D CreatePoint3D(double x, double y, double z);

        IVector3D CreateVector3D();

        IVector3D CreateVector3D(double x, double y, double z);

        IVector3D CreateVector3D(Column x);
    }

    /// <summary>
    /// Points plus triangles, where each triangle holds indexes into Points.
    /// </summary>
    public interface IFigure : IGeometryObject3D {
        Point[] Points { get; }

        /// <summary>
        ///     Множество индексов точек, значения которых образуют треугольники.
        /// </summary>
        TriangleIndexes[] Triangles { get; }

        /// <summary>
        ///     Свойство, которое вычисляется как среднее от значений точек.
        /// </summary>
        Point AveragedCenter { get; }
    }

    /// <summary>
    ///     Трёхмерный объект, связанный с трёхмерной системой координат
    /// </summary>
    public interface IGeometryObject3D : IGeometryObject {
        /// <summary>
        /// Hides the inherited CoordinateSystem with its 3D-typed version.
        /// </summary>
        ICoordinateSystem3D CoordinateSystem { get; }
    }

    public interface IGeometrySet3D : IGeometrySet, IGeometryObject3D {
        /// <summary>
        /// Membership test for 3D points, alongside the IPointNd overload it inherits.
        /// </summary>
        bool IsContainse(IPoint3D point);
    }

    public interface IPoint3D : IGeometryObject3D, IPointNd {
        #region public members

        /// <summary>
        ///     x - координата
        /// </summary>
        double X { get; }

        /// <summary>
        ///     y - координата
        /// </summary>
        double Y { get; }

        /// <summary>
        ///     z - координата
        /// </summary>
        double Z { get; }

        /// <summary>
        /// Hides IPointNd.RadiusVector with a 3D-typed vector.
        /// </summary>
        IVector3D RadiusVector { get; }

        #endregion
    }

    public interface IVector3D : IGeometryObject3D, IVectorNd {
        #region public members

        /// <summary>
        ///     x - координата
        /// </summary>
        double X { get; }

        double Y { get; }

        double Z { get; }

        #endregion
    }
}
