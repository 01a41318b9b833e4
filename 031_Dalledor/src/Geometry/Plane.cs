using Dalledor.Geometry.ND;
using System;

namespace Dalledor.Geometry
{
    using Math = System.Math;
    /// <summary>
    /// Класс представляет плоскость в трехмерном пространстве.
    /// </summary>
    public sealed class Plane : IHyperPlane, IGeometrySet3D
    {
        /// <summary>
        /// Расстояние от нуля системы координат до плоскости.
        /// </summary>
        private readonly double _dist;

        /// <summary>
        /// Инициализирует новый экземпляр класса <see cref="Plane"/>.
        /// </summary>
        /// <param name="basePoint">Точка на плоскости.</param>
        /// <param name="normal">Вектор нормали.</param>
        public Plane(IPoint3D basePoint, IVector3D normal)
        {
            // Systems are compared by reference, so both objects must come from the same system
            // instance.
            if (basePoint.CoordinateSystem != normal.CoordinateSystem)
            {
                throw new ArgumentException("Объекты заданы в разных координатных системах.");
            }
            CoordinateSystem = basePoint.CoordinateSystem;
            Point = basePoint;
            // The normal is stored with unit length, and GetDistanse relies on that. A zero normal
            // throws ArgumentException from NormalizedVector.
            Normal = Vector.NormalizedVector(normal);

            // |n·p| equals the origin-to-plane distance only because n is unit length. Example:
            // the base point (0, 0, 5) with the normal (0, 0, 2) gives 5.
            _dist = Math.Abs(Vector.DotProduct(Normal, Point.RadiusVector));
        }

        /// <summary>
        /// Точка на плоскости.
        /// </summary>
        public IPoint3D Point { get; }

        /// <summary>
        /// Вектор нормали.
        /// </summary>
        public IVector3D Normal { get; }

        /// <summary>
        /// Координатная система в которой задан объект.
        /// </summary>
        public ICoordinateSystem3D CoordinateSystem { get; }
        /// <summary>
        /// Координатная система в которой задан объект.
        /// </summary>
        Geometry.CoordinateSystem.ICoordinateSystem Dalledor.Geometry.ND.IGeometryObject.CoordinateSystem => CoordinateSystem;
        /// <summary>
        /// Вектор нормали.
        /// </summary>
        IVectorNd IHyperPlane.Normal => Normal;
        /// <summary>
        /// Точка на плоскости.
        /// </summary>
        IPointNd IHyperPlane.Point => Point;

        /// <summary>
        /// Определяет расстояние точки от плоскости.
        /// </summary>
        /// <param name="point">Точка.</param>
        public double GetDistanse(IPoint3D point)
        {
            if (point == null)
                throw new NullReferenceException("point");
            if (point.CoordinateSystem != CoordinateSystem)
            {
                throw new ArgumentException("Точка задана в другой системе координат.");
            }

            // This projects (point − base) onto the unit normal. Example: for the plane through
            // (0, 0, 5) with normal z, the point (3, 4, 8) gives 3.
            return Math.Abs((Algebra.Matrix.Row)new double[]{point.X- Point.X, point.Y - Point.Y, point.Z-Point.Z} * Normal.CoordinateArray);
        }

        /// <summary>
        /// Определяет, пренадлежит ли точка поверхности.
        /// </summary>
        /// <param name="point">Точка.</param>
        public bool IsContainse(IPoint3D point)
        {
            // As in Ray, a distance below 0.001 counts as on the plane, so rounding residue does not
            // put a point off it.
            return GetDistanse(point) < 0.001;
        }


        /// <summary>
        /// Определяет, пренадлежит ли точка поверхности.
        /// </summary>
        /// <param name="point">Точка.</param>
        bool IGeometrySet.IsContainse(IPointNd point)
        {
            // A point that is not 3D becomes null here, and GetDistanse then throws
            // NullReferenceException.
            return IsContainse(point as IPoint3D);

        }
    }
}
