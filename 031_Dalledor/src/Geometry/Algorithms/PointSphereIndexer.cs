using System;
using System.Collections.Generic;
using Dalledor.Geometry._2D;
using Dalledor.Geometry.ND;
using Dalledor.Geometry.CoordinateSystem;

namespace Dalledor.Geometry.Algorithms
{
    using Math = System.Math;
    public class PointSphereIndexer : IPointSphereIndexer
    {
        /// <summary>
        /// These fields belong to each instance: changing NumBandSphere replaces only this
        /// instance's sphere, and each instance keeps its own sector
        /// map.
        /// </summary>
        private Surface _sphere;
        private ICoordinateSystem3D _cs;
        private int _numBandSphere = 30;
        /// <summary>
        /// 720 sectors, so StepAngle = 2π/720, half a degree.
        /// </summary>
        private const int NumSectors = 720;
        /// <summary>
        /// Maps a sector index to point indexes; sectors with nothing added have no entry.
        /// </summary>
        private readonly SortedDictionary<int, List<int>> _sortedList = new SortedDictionary<int, List<int>>();

        /// <summary>
        ///     Конструктор класса
        /// </summary>
        /// <param name="cs">Координатная система трехмерного пространства</param>
        public PointSphereIndexer(ICoordinateSystem3D cs)
        {
            _cs = cs;
            _sphere = Algorithm.TriangleSphere(_cs, _numBandSphere);
            StepAngle = 2*Math.PI/NumSectors;
        }
        /// <summary>
        ///     Конструктор класса
        /// </summary>
        /// <param name="sphere">Поверхность</param>
        public PointSphereIndexer(Surface sphere)
        {
            _sphere = sphere;
            _cs = sphere.CoordinateSystem;
            StepAngle = 2*Math.PI/NumSectors;
        }
        /// <summary>
        ///     Размер разгрузочной сферы (количество больших кругов в сфере)
        /// </summary>
        public int NumBandSphere
        {
            get { return _numBandSphere; }
            set
            {
                if(_numBandSphere == value)
                    return;
                // The sphere is rebuilt only when the value changes; sector contents are not
                // touched.
                _numBandSphere = value;
                _sphere = Algorithm.TriangleSphere(_cs, _numBandSphere);
            }
        }

        private double StepAngle { get; }

        public int StepNum => NumSectors;

        /// <summary>
        ///     Разгрузочная сфера
        /// </summary>
        public Surface Sphere => _sphere;

        /// <summary>
        ///     Метод возвращает точку, входящую в диапазон двух углов
        /// </summary>
        /// <param name="angle1">Первый угол</param>
        /// <param name="angle2">Второй угол</param>
        /// <returns>Индексы точек  </returns>
        public int[] GetPoints(double angle1, double angle2)
        {
            var ind1 = GetIndexFromAngle(angle1);
            var Ind2 = GetIndexFromAngle(angle2);
            var result = new List<int>();
            // The sector range is inclusive. When ind1 > Ind2 it wraps past 2π: angle1 = 6.2 and
            // angle2 = 0.1 give sectors 0..11 and then 710..719, low sectors first.
            if (ind1 <= Ind2)
            {
                for (var i = ind1; i <= Ind2; i++)
                    result.AddRange(this[i]);
            }
            else
            {
                for (var i = 0; i <= Ind2; i++)
                    result.AddRange(this[i]);
                for (var i = ind1; i < NumSectors; i++)
                    result.AddRange(this[i]);
            }
            return result.ToArray();
        }

        /// <summary>
        ///     Метод вычисляет угол до вектора
        /// </summary>
        /// <param name="vector2D">Вектор</param>
        /// <returns>Возвращает угол до вектора</returns>
        public static double GetAngle(IVector2D vector2D)
        {
            // A zero vector returns 0 here, before normalizing, which throws for zero length.
            if (vector2D[0] == 0 && vector2D[1] == 0)
                return 0;
            var vec = VectorNd.NormalizedVector(vector2D);
            // Angle measured from the -x direction and returned in [0, 2π): (-1, 0) gives 0, (0,
            // -1) gives π/2, (1, 0) gives π, (0, 1) gives 3π/2.
            var res = Math.Acos(-vec[0]);
            if (Math.Asin(-vec[1]) < 0)
                return 2*Math.PI - res;
            return res;
        }

        /// <summary>
        ///     Преобразует угол к глобальному индексу
        /// </summary>
        /// <param name="angle">Угол</param>
        /// <returns>Глобальный индекс угла</returns>
        private int GetIndexFromAngle(double angle)
        {
            int ind;
            if (angle >= 0 && angle <= 2*Math.PI)
                ind = (int) (angle/StepAngle);
            else
                ind = (int) (((angle % (2*Math.PI)) + 2*Math.PI) % (2*Math.PI)/StepAngle);
            // An angle of exactly 2π maps to sector 720, which is folded to 0.
            ind = ind >= StepNum ? 0 : ind;
            return ind;
        }

        /// <summary>
        ///     Добавляет точку по заданному индексу
        /// </summary>
        /// <param name="angle">Угол</param>
        /// <param name="point">Индекс точки</param>
        public void Add(double angle, int point)
        {
            var index = GetIndexFromAngle(angle);
            if (!_sortedList.ContainsKey(index))
                _sortedList.Add(index, new List<int>());
            // Duplicates are kept; adding the same point twice lists it twice.
            _sortedList[index].Add(point);
        }
        /// <summary>
        ///     Получить список индексов по заданному индексу
        /// </summary>
        /// <param name="index">Глобальный индекс (Из количества шагов на окружности)</param>
        /// <returns>Массив индексов</returns>
        public int[] this[int index]
        {
            get
            {
                // A sector with no entries gives an empty array; the result is a new array, so
                // changing it does not change the stored list.
                if (!_sortedList.ContainsKey(index))
                    return new int[0];
                return _sortedList[index].ToArray();
            }
            // Replaces the sector's contents with a copy of value.
            set { _sortedList[index] = new List<int>(value); }
        }
        /// <summary>
        ///     Получить список индексов по углу (в радианах)
        /// </summary>
        /// <param name="angle">Угол</param>
        /// <returns>Массив индексов</returns>
        public int[] this[double angle]
        {
            get { return this[GetIndexFromAngle(angle)]; }
            set { _sortedList[GetIndexFromAngle(angle)] = new List<int>(value); }
        }
    }
}
