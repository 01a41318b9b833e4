using Dalledor.Geometry.ND;
using System;
using Dalledor.Algebra.Matrix;

namespace Dalledor.Geometry
{
    using Math = System.Math;
    /// <summary>
    /// Класс треугольника.
    /// </summary>
    [Serializable]
    public class Triangle : IFigure
    {
        /// <summary>
        /// Площадь поверхности фигуры.
        /// </summary>
        private double _area = -1;

        #region Constructors

        /// <summary>
        /// Инициализирует новый экземпляр класса <see cref="Triangle"/>.
        /// </summary>
        /// <param name="points">Массив точек образующих фигуру.</param>
        public Triangle(Point[] points)
        {
            // The length is not checked. Fewer than three points fail later at Points[2], and any
            // points after the third are ignored.
            Points = points ?? throw new ArgumentNullException("points", "Массив не указан");
        }



        /// <summary>
        /// Инициализирует новый экземпляр класса <see cref="Triangle"/>.
        /// </summary>
        /// <param name="p1">Точка - угол треугольника.</param>
        /// <param name="p2">Точка - угол треугольника.</param>
        /// <param name="p3">Точка - угол треугольника.</param>
        public Triangle(Point p1, Point p2, Point p3) : this(new[] { p1, p2, p3 })
        {
        }

        #endregion


        /// <summary>
        /// Площадь поверхности фигуры.
        /// </summary>
        public double Area
        {
            get
            {
                // The area is cached on the first read. The array stays shared with the caller, so
                // replacing a point afterwards leaves the old area in place.
                if (_area == -1)
                {
                    _area = GetArea();
                }
                return _area;
            }
        }


        /// <summary>
        /// Вычисляет площадь поверхности фигуры.
        /// </summary>
        private double GetArea()
        {
            // All three edges use the system of Points[0]; the systems of the other corners are
            // not compared.
            Vector ab = new Vector(Points[1].X - Points[0].X, Points[1].Y - Points[0].Y, Points[1].Z - Points[0].Z, CoordinateSystem);

            Vector ac = new Vector(Points[2].X - Points[0].X, Points[2].Y - Points[0].Y, Points[2].Z - Points[0].Z, CoordinateSystem);

            Vector bc = new Vector(Points[2].X - Points[1].X, Points[2].Y - Points[1].Y, Points[2].Z - Points[1].Z, CoordinateSystem);

            var a = ab.Magnitude;
            var b = bc.Magnitude;
            var c = ac.Magnitude;

            // This is Heron's formula. Example: sides 3, 4, 5 give s = 6 and √(6·3·2·1) = 6. For
            // nearly collinear corners, rounding can make the product slightly negative, and
            // Math.Sqrt then returns NaN.
            double s = (a + b + c) / 2;
            return Math.Sqrt(s * (s - a) * (s - b) * (s - c));
        }


        /// <summary>
        /// Координатная система в которой задан объект.
        /// </summary>
        public ICoordinateSystem3D CoordinateSystem => Points[0].CoordinateSystem;
        /// <summary>
        /// Координатная система в которой задан объект.
        /// </summary>
        Geometry.CoordinateSystem.ICoordinateSystem Dalledor.Geometry.ND.IGeometryObject.CoordinateSystem => CoordinateSystem;

        /// <summary>
        /// Точки, образующие треугольник.
        /// </summary>
        public Point[] Points { get; }

        /// <summary>
        /// Получает массив треугольниов образующих поверхность фигуры.
        /// </summary>
        public TriangleIndexes[] Triangles => new[] { new TriangleIndexes(0, 1, 2) };

        /// <summary>
        /// Усредненный центр фигуры.
        /// </summary>
        public Point AveragedCenter
        {
            get
            {

                // The centroid is recomputed on every read and is not cached.
                double cx = (Points[0].X + Points[1].X + Points[2].X) / 3.0;
                double cy = (Points[0].Y + Points[1].Y + Points[2].Y) / 3.0;
                double cz = (Points[0].Z + Points[1].Z + Points[2].Z) / 3.0;

                return new Point(cx, cy, cz, CoordinateSystem);
            }
        }
    }
}
