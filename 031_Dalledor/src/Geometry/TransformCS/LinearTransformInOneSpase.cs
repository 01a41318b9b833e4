/*
 * Maps points and vectors between two coordinate systems of equal dimension n with an (n +
 * 1)-by-(n + 1) matrix on homogeneous columns, and maps them back with its inverse, which the
 * constructor computes once. Points are multiplied, divided by the resulting last entry and cut to
 * n coordinates. Vectors get a last entry of 0 instead, so the matrix's last column never
 * contributes and no division happens. The point-pair constructor builds the matrix from a
 * least-squares fit with the row (0, …, 0, 1) added at the bottom.
 */
using System;
using Dalledor.Algebra.Matrix;
using Dalledor.Geometry.CoordinateSystem;
using Dalledor.Geometry.ND;

namespace Dalledor.Geometry.TransformCS
{
    /// <summary>
    /// Линейное преобразование переводящее точки одного пространства
    /// </summary>
    public sealed class LinearTransformInOneSpase : BaseTransformInOneSpase
    {
        /// <summary>
        /// Матрица преобразования из исходного пространства для координат
        /// </summary>
        public Matrix MatrixTransform { get; }

        /// <summary>
        /// Обратная матрица для преобразования координат
        /// </summary>
        public Matrix MatrixBackTransform { get; }

        /// <summary>
        /// Стандартный конструктор
        /// </summary>
        /// <param name="inital"></param>
        /// <param name="initalPoints"></param>
        /// <param name="final"></param>
        /// <param name="finalPoints"></param>
        public LinearTransformInOneSpase(
            ICoordinateSystem inital, IPointNd[] initalPoints,
            ICoordinateSystem final, IPointNd[] finalPoints)
            : this(inital, final, LinearTransform.CreateMatrix(inital, initalPoints, final, finalPoints)
                & (Matrix)MatrixAlgebra.UnitMatrix(inital.Dimension + 1).GetRow(inital.Dimension))
        {
            
        }

        /// <summary>
        /// Конструктор с заданной матрицей
        /// </summary>
        /// <param name="inital"></param>
        /// <param name="final"></param>
        /// <param name="initalToFinal"></param>
        public LinearTransformInOneSpase(
            ICoordinateSystem inital, ICoordinateSystem final,
            Matrix initalToFinal
            )
            : base(inital, final)
        {
            //Проверка корректного задания матрицы
            if (inital.Dimension != final.Dimension)
                throw new ArgumentException("Системы координат описывают пространства разной размерности.");
            // Both checks are needed, because the square check alone would accept a matrix of the
            // wrong size, such as 3-by-3 for 3D systems, which need 4-by-4.
            if (!initalToFinal.IsSquare)
                throw new ArgumentException("Матрица не квадратная!");
            var n = inital.Dimension;
            if (initalToFinal.Rows != n + 1 || initalToFinal.Columns != n + 1)
                throw new ArgumentException("Матрица преобразования не соответствует выбранным системам координат!");

            //определение параметров
            MatrixTransform = initalToFinal;
            // Computed once here and reused by both BackTransform overloads.
            MatrixBackTransform = MatrixAlgebra.InverseMatrix(initalToFinal);
        }

        /// <summary>
        /// Преобразование в прямом направлении
        /// </summary>
        /// <param name="point"></param>
        /// <returns></returns>
        public override IPointNd Transform(IPointNd point)
        {
            if (!ReferenceEquals(point.CoordinateSystem, InitialCs))
                throw new ArgumentException("Точка задана не в исходной системе координат!");
            Column column1, column2;
            column1 = MatrixTransform * point.ToColumn;
            // Divides by the homogeneous entry: a result column (4, 6, 2) becomes (2, 3, 1), so
            // the point is (2, 3); with a last row of (0, …, 0, 1) and an input ending in 1, that
            // entry stays 1.
            column1 = column1 / column1[column1.Rows - 1];
            // The new column has n rows and takes the first n entries, so the homogeneous one is
            // dropped.
            column2 = new Column(column1.Rows - 1);
            //копирование значений 
            for (int i = 0; i < column2.Rows; i++)
                column2[i] = column1[i];
            return FinalCs.CreatePoint(column2);
        }

        public override IVectorNd Transform(IVectorNd vector)
        {
            if (!ReferenceEquals(vector.CoordinateSystem, InitialCs))
                throw new ArgumentException("Вектор задан не в исходной системе координат!");
            // The vector is taken with a zero homogeneous component, so only the linear part of
            // the matrix acts on it.
            Column column1 = InitialCs.CreatePoint(vector.CoordinateArray).ToColumn;
            column1[column1.Rows - 1] = 0;
            // The last entry is later dropped without division, so the vector is mapped by the
            // upper-left n-by-n block alone.
            column1 = MatrixTransform * column1;
            Column column2 = new Column(column1.Rows - 1);
            for (int i = 0; i < column2.Rows; i++)
                column2[i] = column1[i];
            // The coordinates are wrapped as a point in FinalCs, and its radius vector gives the
            // result as a vector of the target system.
            return FinalCs.CreatePoint(column2).RadiusVector;
        }


        /// <summary>
        /// Преобразование в обратном направлении
        /// </summary>
        /// <param name="point"></param>
        /// <returns></returns>
        public override IPointNd BackTransform(IPointNd point)
        {
            // The reverse direction accepts only points from FinalCs and returns them in
            // InitialCs, mirroring Transform with the inverse matrix, including the division by
            // the last entry.
            if (!ReferenceEquals(point.CoordinateSystem, FinalCs))
                throw new ArgumentException("Точка задана не в конечной системе координат!");
            Column column1, column2;
            column1 = MatrixBackTransform * point.ToColumn;
            column1 = column1 / column1[column1.Rows - 1];
            column2 = new Column(column1.Rows - 1);
            //копирование значений 
            for (int i = 0; i < column2.Rows; i++)
                column2[i] = column1[i];
            return InitialCs.CreatePoint(column2);
        }

        public override IVectorNd BackTransform(IVectorNd vector)
        {
            if (!ReferenceEquals(vector.CoordinateSystem, FinalCs))
                throw new ArgumentException("Вектор задан не в конечной системе координат!");
            // Uses the same zero-last-entry approach as the forward vector case, but with the
            // inverse matrix, going from FinalCs to InitialCs.
            Column column1 = FinalCs.CreatePoint(vector.CoordinateArray).ToColumn;
            column1[column1.Rows - 1] = 0;
            column1 = MatrixBackTransform * column1;
            Column column2 = new Column(column1.Rows - 1);
            for (int i = 0; i < column2.Rows; i++)
                column2[i] = column1[i];
            return InitialCs.CreatePoint(column2).RadiusVector;
        }
    }
}
