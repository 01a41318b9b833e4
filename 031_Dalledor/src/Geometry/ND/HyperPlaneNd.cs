using System;
using Dalledor.Algebra.Matrix;
using Dalledor.Geometry.CoordinateSystem;

namespace Dalledor.Geometry.ND
{
    /// <summary>
    /// Гиперплоскость в N-мерном пространстве
    /// </summary>
    public sealed class HyperPlaneNd : IHyperPlane
    {
        //Стандартный конструктор
        public HyperPlaneNd(IPointNd point, IVectorNd normal)
        {
            //Проверка входных параметров
            if (!ReferenceEquals(point.CoordinateSystem, normal.CoordinateSystem))
                throw new ArgumentException("Элементы заданы в разных системах координат!");
            // The hyperplane takes the system shared by its point and normal, which must be the
            // same instance.
            CoordinateSystem = point.CoordinateSystem;
            //заполнение полей
            Point = point;
            Normal = normal;
        }

        //Система координат
        public ICoordinateSystem CoordinateSystem { get; }

        //Реализация интерфейса IHyperPlane
        public bool IsContainse(IPointNd point)
        {
            if (!ReferenceEquals(point.CoordinateSystem, this.CoordinateSystem))
                throw new ArgumentException("Точка задана в другой системе координат.");
            // Containment means (p − Point)·Normal is zero; the row times the normal column gives
            // that dot product, and below 0.001 counts as zero, as in Ray. The normal needs no unit
            // length, and a zero normal contains every point.
            var mx = MatrixAlgebra.Transform(point.RadiusVector.CoordinateArray - this.Point.RadiusVector.CoordinateArray);
            return System.Math.Abs(mx*Normal.CoordinateArray) < 0.001;
        }
        //Точка принадлежности
        public IPointNd Point { get; }

        //Вектор нормали
        public IVectorNd Normal { get; }


    }
}
