using Dalledor.Geometry.ND;
using System;

namespace Dalledor.Geometry
{
    using Math = System.Math;
    /// <summary>
    /// Луч
    /// </summary>        
    public sealed class Ray : IGeometryObject3D
    {
        /// <summary>
        /// Инициализирует новый экземпляр класса <see cref="Ray"/>.
        /// </summary>
        /// <param name="startPoint">Начальная точка.</param>           
        /// <param name="direction">Вектор направления.</param>     
        public Ray(IPoint3D startPoint, IVector3D direction)
        {
            // Systems are compared by reference, so both objects must come from the same system
            // instance.
            if (startPoint.CoordinateSystem != direction.CoordinateSystem)
            {
                throw new ArgumentException("Объекты заданы в разных системах координат!");
            }
            CoordinateSystem = startPoint.CoordinateSystem;
            StartPoint = startPoint;
            Direction = Vector.NormalizedVector(direction);
        }

        /// <summary>
        /// Стартовая точка луча.
        /// </summary>
        public IPoint3D StartPoint { get; }

        /// <summary>
        /// Вектор направления луча.
        /// </summary>
        public IVector3D Direction { get; }

        /// <summary>
        /// Координатная система в которой задан объект.
        /// </summary>
        Geometry.CoordinateSystem.ICoordinateSystem Dalledor.Geometry.ND.IGeometryObject.CoordinateSystem => CoordinateSystem;

        /// <summary>
        /// Координатная система в которой задан объект.
        /// </summary>
        public ICoordinateSystem3D CoordinateSystem { get; }

        /// <summary>
        /// Определяет пренадлежит ли заданная точка объекту.
        /// </summary>
        /// <param name="point">Заданная точка.</param>
        public bool IsContainse(IPoint3D point)
        {
            if (point.CoordinateSystem != CoordinateSystem)
            {
                throw new ArgumentException("Точка указана в другой системе координат!");
            }
            var radius = point.RadiusVector;
            var start = StartPoint.RadiusVector;
            var t = new Vector(radius.X - start.X, radius.Y - start.Y, radius.Z - start.Z, CoordinateSystem);
            // The test checks that the cosine of the angle between (point − start) and the
            // direction is within 0.001 of 1, which allows about 2.56°. The allowed distance off
            // the line therefore grows with the distance from the start. The start point itself
            // gives 0/0 = NaN, and the result is false.
            return Math.Abs(1-Vector.DotProduct(t, Direction)/t.Magnitude)<0.001;
        }
    }
}
