/*
 * Represents a point of an N-dimensional coordinate system as a homogeneous column of Dimension +
 * 1 entries, and every constructor sets the last entry to 1. The column is the only store: the
 * indexer reads and writes it, RadiusVector copies its ordinary coordinates into a vector, and
 * ToString and Equals walk it. Equality needs the very same coordinate system object and exact
 * coordinates.
 */
using System;
using Dalledor.Algebra.Matrix;
using Dalledor.Geometry.CoordinateSystem;

namespace Dalledor.Geometry.ND
{
    /// <summary>
    /// Точка в N-мерном пространстве
    /// </summary>
    [Serializable]
    public class PointNd : IPointNd
    {
        //Базисный конструктор
        public PointNd()
            : this(WorldSystemCoordinates.GetDefaultCoordinateSystem())
        {
        }

        //Конструктор с выбором системы координат
        public PointNd(ICoordinateSystem cs)
        {
            CoordinateSystem = cs;
            // The column has Dimension + 1 rows, and only the homogeneous slot at index Dimension
            // is set here, so a 3D point gets a 4-row column ending in 1.
            ToColumn = new Column(CoordinateSystem.Dimension + 1) { [CoordinateSystem.Dimension] = 1 };
        }

        //Конструктор с заполнением координат
        public PointNd(double[] coords)
            : this(coords, WorldSystemCoordinates.GetCoordinateSystem(coords.Length))
        {
        }

        //Конструктор с заполнением координат и выбором системы
        public PointNd(double[] coords, ICoordinateSystem cs)
        {
            //проверка размерностей
            if (cs.Dimension != coords.Length)
                throw new ArgumentException("Размерность точки должна совпадать с размерностью координатной системы.");
            CoordinateSystem = cs;
            // Coordinates fill rows 0 to Dimension - 1 and the extra row holds 1, so (2, 5) in 2D
            // becomes the column (2, 5, 1).
            ToColumn = (Column)new double[CoordinateSystem.Dimension + 1];//матрица в пространстве проективной геометрии
            for (int i = 0; i < CoordinateSystem.Dimension; i++)
                ToColumn[i] = coords[i];
            ToColumn[CoordinateSystem.Dimension] = 1;
        }

        //Конструктор с выбранной колонкой, Размерность координатной системы выбирается 
        public PointNd(Column coords)
            : this(coords, WorldSystemCoordinates.GetCoordinateSystem(coords.Rows))
        {
        }

        //Конструктор с выбранной колонкой и системой координат
        public PointNd(Column coords, ICoordinateSystem cs) : this((double[])coords, cs)
        {
        }

        #region Реализация интерфейса IPointNd
        //Возвращает и задаёт i-ю координату.
        public double this[int i]
        {
            get
            {
                // The bound is the column length, not Dimension, so i = Dimension is accepted and
                // reaches the homogeneous entry.
                if (i < 0 || i >= ToColumn.Rows)
                    throw new ArgumentException("Координаты в текущей размерности не существует.");
                return ToColumn[i];
            }
            set
            {
                if (i < 0 || i >= ToColumn.Rows)
                    throw new ArgumentException("Координаты в текущей размерности не существует.");
                ToColumn[i] = value;
            }
        }

        //Размерность
        public int Dimension => CoordinateSystem.Dimension;

        //Преобразовать к колонке
        public Column ToColumn { get; }

        //Возвращает соответствующий радиус вектор
        public IVectorNd RadiusVector
        {
            get
            {
                // Only the first Dimension entries are copied, so the homogeneous 1 is dropped
                // before the coordinate system builds the vector.
                var coords = new double[CoordinateSystem.Dimension];
                for (int i = 0; i < CoordinateSystem.Dimension; i++)
                    coords[i] = ToColumn[i];
                return CoordinateSystem.CreateVector(coords);
            }
        }

        //Возвращает систему координат в которой заданна точка.
        public ICoordinateSystem CoordinateSystem { get; }

        #endregion

        //Представляет точку в виде строки
        public override string ToString()
        {
            var temp = "(";
            for (int i = 0; i < Dimension; i++)
            {
                temp += this[i] + ";";
            }
            // Removes the trailing separator, turning "(1;2;3;" into "(1;2;3)"; with no
            // coordinates no ';' exists and the result is "()".
            if (temp.LastIndexOf(';') > 0)
                temp = temp.Remove(temp.Length - 1, 1);
            temp += ")";
            return temp;
        }

        public bool Equals(IPointNd point)
        {
            if (!ReferenceEquals(point.CoordinateSystem, this.CoordinateSystem))
                return false;
            // The loop stops before the last row, so the homogeneous entry is not compared, and
            // coordinates must match exactly, with no tolerance.
            for (int i = 0; i < ToColumn.Rows-1; i++)
            {
                if (ToColumn[i] != point[i])
                    return false;
            }
            return true;
        }

        public override bool Equals(object obj)
        {
            return obj is IPointNd && Equals(obj as IPointNd);
        }

        public override int GetHashCode()
        {
            // The hash depends only on the column's own hash code, multiplied by 397.
            return (this.ToColumn != null ? this.ToColumn.GetHashCode() : 0) * 397;
        }
    }
}
