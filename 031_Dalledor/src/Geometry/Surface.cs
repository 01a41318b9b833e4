using Dalledor.Geometry.ND;
using System;
using Dalledor.Algebra.Matrix;

namespace Dalledor.Geometry
{
    using Math = System.Math;
    /// <summary>
    /// Поверхность
    /// </summary>
    [Serializable]
    public class Surface : IFigure, ICloneable
    {
        /// <summary>
        /// Набор точек
        /// </summary>
        private readonly Point[] _points = null;

        /// <summary>
        /// Треугольники состоящие из индексов точки поверхности
        /// </summary>
        private readonly TriangleIndexes[] _triangles = null;

        /// <summary>
        /// Объем
        /// </summary>
        private double _volume = -1;

        /// <summary>
        /// Площадь
        /// </summary>
        private double _area = -1;
        #region Constructors

        /// <summary>
        /// Создает пустой объект со структурой <see cref="Surface"/>
        /// </summary>
        public Surface()
        {
            // Both arrays stay null, so Area and Volume throw NullReferenceException, and
            // CoordinateSystem and AveragedCenter are left unset.
            _points = null;
            _triangles = null;
        }

        /// <summary>
        /// Создает объект со структурой <see cref="Surface"/> с массивом точек point и массив треугольников
        /// состоящий из номров точек.
        /// </summary>
        /// <param name="point3Ds">Массив точек образующих поверхность.</param>
        /// <param name="triangles">Треугольники состоящие из индексов поверхности</param>
        public Surface(Point[] point3Ds, TriangleIndexes[] triangles)
        {
            if (point3Ds == null)
            {
                throw new ArgumentNullException("point3Ds", "Не указан (null)");
            }
            if (triangles == null)
            {
                throw new ArgumentNullException("triangles", "Не указан (null)");
            }

            // The arrays are kept as given. Once Area or Volume has been read, later changes to
            // these arrays do not reach the cached values.
            _points = point3Ds;
            _triangles = triangles;

            // The center must be computed first because the coordinate system is taken from it. An
            // empty point array throws IndexOutOfRangeException inside GetCenter.
            AveragedCenter = GetCenter();
            CoordinateSystem = AveragedCenter.CoordinateSystem;
        }

        #endregion

        /// <summary>
        /// Вычисляет площадь поверхности.
        /// </summary>
        private double GetSurfaceArea()
        {
            // The area is the sum of the Heron areas of the triangles. An empty triangle array
            // gives 0.
            double area = 0;
            for (int i = 0; i < _triangles.Length; i++)
            {
                area += _triangles[i].GetTriangle(_points).Area;
            }
            return area;
        }

        /// <summary>
        /// Получает объем поверхности.
        /// </summary>
        private double GetSurfaceVolume()
        {
            double volume = 0;

            for (int i = 0; i < _triangles.Length; i++)
            {
                // The rows are the three triangle corners and the averaged center, each with a
                // trailing 1. The determinant divided by 6 is the volume of that tetrahedron.
                // Example: (0,0,0), (1,0,0), (0,1,0) with a center of (0,0,1) gives 1/6.
                Matrix mat = new Matrix(4, 4)

                {
                    [0, 0] = _triangles[i].GetTriangle(_points).Points[0].X,
                    [0, 1] = _triangles[i].GetTriangle(_points).Points[0].Y,
                    [0, 2] = _triangles[i].GetTriangle(_points).Points[0].Z,
                    [0, 3] = 1,
                    [1, 0] = _triangles[i].GetTriangle(_points).Points[1].X,
                    [1, 1] = _triangles[i].GetTriangle(_points).Points[1].Y,
                    [1, 2] = _triangles[i].GetTriangle(_points).Points[1].Z,
                    [1, 3] = 1,
                    [2, 0] = _triangles[i].GetTriangle(_points).Points[2].X,
                    [2, 1] = _triangles[i].GetTriangle(_points).Points[2].Y,
                    [2, 2] = _triangles[i].GetTriangle(_points).Points[2].Z,
                    [2, 3] = 1,
                    [3, 0] = AveragedCenter.X,
                    [3, 1] = AveragedCenter.Y,
                    [3, 2] = AveragedCenter.Z,
                    [3, 3] = 1
                };
                // Math.Abs makes the winding of each triangle irrelevant. The sum matches the
                // enclosed volume only for a closed surface whose faces all face the center from
                // outside, with no tetrahedra overlapping.
                volume += Math.Abs(MatrixAlgebra.Determinant(mat)) / 6;
            }
            return volume;
        }

        /// <summary>
        /// Приближенное вычисление центра, как среднее арифметическое всех точек.
        /// </summary>
        private Point GetCenter()
        {
            double tmpX = 0;
            double tmpY = 0;
            double tmpZ = 0;
            // With zero points the divisions below give NaN, and _points[0] then throws.
            int count = _points.Length;
            foreach (Point p in _points)
            {
                tmpX += p.X;
                tmpY += p.Y;
                tmpZ += p.Z;
            }
            // The system is taken from the first point; the systems of the other points are not
            // checked.
            return new Point(tmpX / count, tmpY / count, tmpZ / count, _points[0].CoordinateSystem);
        }

        /// <summary>
        /// Объем
        /// </summary>
        public double Volume
        {
            get
            {
                // -1 marks "not computed yet". The sum of absolute values is never negative, so
                // the marker cannot clash with a real result.
                if (_volume == -1)
                {
                    _volume = GetSurfaceVolume();
                }
                return Math.Abs(_volume);
            }
        }

        /// <summary>
        /// Площадь.
        /// </summary>
        public double Area
        {
            get
            {
                // -1 marks "not computed yet". The area is computed once and then reused.
                if (_area == -1)
                {
                    _area = GetSurfaceArea();
                }
                return _area;
            }
        }

        /// <summary>
        /// Координатная система.
        /// </summary>
        public ICoordinateSystem3D CoordinateSystem { get; private set; }

        /// <summary>
        /// Координатная система в которой задан объект.
        /// </summary>
        Geometry.CoordinateSystem.ICoordinateSystem Dalledor.Geometry.ND.IGeometryObject.CoordinateSystem => CoordinateSystem;

        /// <summary>
        /// Набор точек, образующий поверхность.
        /// </summary>
        public Point[] Points => _points;

        /// <summary>
        /// Треугольники состоящие из индексов точки поверхности
        /// </summary>
        public TriangleIndexes[] Triangles => _triangles;

        /// <summary>
        /// Усредненный центр поверхности.
        /// </summary>
        public Point AveragedCenter { get; }

        /// <summary>
        /// Клонирует объект со структурой <see cref="Surface"/>
        /// </summary>
        public object Clone()
        {
            // The clone shares the same point and triangle arrays. Its center is recomputed, and
            // its area and volume caches start empty.
            return new Surface(_points, _triangles) { CoordinateSystem = CoordinateSystem };
        }
    }

    /// <summary>
    /// Три индекса точек образующих треугольник.
    /// Сответственно для всех точек массива поверхности <see cref="Point"/>.
    /// </summary>
    [Serializable]
    public struct TriangleIndexes
    {
        /// <summary>
        /// Первый индекс.
        /// </summary>
        private int _index1;

        /// <summary>
        /// Второй индекс.
        /// </summary>
        private int _index2;

        /// <summary>
        /// Третий индекс.
        /// </summary>
        private int _index3;

        /// <summary>
        /// Инициализирует новый объект треугольника из индексов
        /// </summary>
        /// <param name="idx1">Первый индекс.</param>
        /// <param name="idx2">Второй индекс.</param>
        /// <param name="idx3">Третий индекс.</param>
        public TriangleIndexes(int idx1, int idx2, int idx3)
        {
            _index1 = idx1;
            _index2 = idx2;
            _index3 = idx3;
        }

        /// <summary>
        /// Индексы.
        /// </summary>
        /// <param name="index">Номер индекса 0-2, иначе вызывается исключение <see cref="ArgumentException"/></param>
        public int this[int index]
        {
            get
            {
                // Only 0..2 are valid; any other index throws ArgumentException.
                switch (index)
                {
                    case 0: return _index1;
                    case 1: return _index2;
                    case 2: return _index3;
                    default:
                        throw new ArgumentException("Out of range!");
                }
            }
            set
            {
                // This is a mutable struct. Writing through an array element changes that element,
                // but a copy taken earlier keeps the old indices.
                switch (index)
                {
                    case 0: _index1 = value; break;
                    case 1: _index2 = value; break;
                    case 2: _index3 = value; break;
                    default:
                        throw new ArgumentException("Out of range!");
                }
            }
        }

        /// <summary>
        /// Получает треугольник по массиву точек образующих поверхность
        /// </summary>
        /// <param name="point3Ds">Набор точек</param>
        public Triangle GetTriangle(Point[] point3Ds)
        {
            // The indices are not range-checked here. A bad index throws IndexOutOfRangeException
            // from the array, and each corner keeps its own point's system.
            return new Triangle(
                new Point(point3Ds[_index1].X, point3Ds[_index1].Y, point3Ds[_index1].Z, point3Ds[_index1].CoordinateSystem),
                new Point(point3Ds[_index2].X, point3Ds[_index2].Y, point3Ds[_index2].Z, point3Ds[_index2].CoordinateSystem),
                new Point(point3Ds[_index3].X, point3Ds[_index3].Y, point3Ds[_index3].Z, point3Ds[_index3].CoordinateSystem)
                );
        }
    }
}
