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
            // The test checks that the projection of (point − start) onto the direction is not
            // negative and that the distance from the point to the line is within 0.001.
            var projection = Vector.DotProduct(t, Direction);
            var magnitude = t.Magnitude;
            var distance = Math.Sqrt(Math.Max(0, magnitude * magnitude - projection * projection));
            return projection > -0.001 && distance < 0.001;
        }
    }
}
