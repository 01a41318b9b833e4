using System;
using Dalledor.Algebra.Matrix;
using Dalledor.Geometry.CoordinateSystem;
using Dalledor.Geometry.ND;

namespace Dalledor.Geometry.TransformCS
{
    /// <summary>
    /// Линейное преобразование
    /// </summary>
    public class LinearTransform : BaseTransform
    {
        /// <summary>
        /// The transform matrix without its last column, the translation, so vectors are mapped by
        /// the linear part only.
        /// </summary>
        private readonly Matrix _shotTransformMatrix;
        
        /// <summary>
        /// Матрица для преобразования координат
        /// </summary>
        public Matrix MatrixTransform { get; }

        //Стандартный конструктор
        public LinearTransform(
            ICoordinateSystem inital, ICoordinateSystem final,
            Matrix transformMatrix)
            : base(inital, final)
        {
            //Проверка корректного задания матрицы
            if (transformMatrix.Columns != inital.Dimension + 1)
                throw new ArgumentException($"Не верное количество колонок! {transformMatrix.Columns}");
            // The shape is final.Dimension rows by inital.Dimension + 1 columns. The last column
            // is the translation, applied through the homogeneous 1 of a point; for example, a 2D
            // to 3D map is 3 by 3.
            if (transformMatrix.Rows != final.Dimension)
                throw new ArgumentException($"Не верное количество строк! {transformMatrix.Rows}");
            MatrixTransform = transformMatrix;

            //Матрица преобразования для векторов
            for (int i = 0; i < transformMatrix.Columns - 1; i++)
                _shotTransformMatrix = _shotTransformMatrix | transformMatrix.GetColumn(i);
        }

        //Реализация базового класса
        public override IPointNd Transform(IPointNd point)
        {
            if (!ReferenceEquals(point.CoordinateSystem, this.InitialCs))
                throw new ArgumentException("Точка задана не в исходной системе координат!");
            Column column;
            // ToColumn ends with 1, so the product is A·x + t with final.Dimension rows and no
            // homogeneous entry.
            column = MatrixTransform * point.ToColumn;
            return FinalCs.CreatePoint(column);
        }

        public override IVectorNd Transform(IVectorNd vector)
        {
            if (!ReferenceEquals(vector.CoordinateSystem, this.InitialCs))
                throw new ArgumentException("Вектор задан не в исходной системе координат!");
            // CoordinateArray has no homogeneous entry, which matches the inital.Dimension columns
            // of the linear part.
            return FinalCs.CreateVector(_shotTransformMatrix* vector.CoordinateArray);
        }

        /// <summary>
        /// Создание линейного преобразования для пар точек initalPoints--finalPoints
        /// </summary>
        /// <param name="inital">Исходная система координат</param>
        /// <param name="initalPoints">Массив точек из исходной системы координат</param>
        /// <param name="final">Конечная система координат</param>
        /// <param name="finalPoints">Массив точек из конечной системы координат</param>
        /// <returns>Линейное преобразование</returns>
        public static LinearTransform CreateTransform(
            ICoordinateSystem inital, IPointNd[] initalPoints,
            ICoordinateSystem final, IPointNd[] finalPoints
            )
        {
            return new LinearTransform(inital, final, CreateMatrix(inital, initalPoints, final, finalPoints));
        }

        /// <summary>
        /// Создание матрицы линейного преобразования для пар точек initalPoints--finalPoints
        /// </summary>
        /// <param name="inital">Исходная система координат</param>
        /// <param name="initalPoints">Массив точек из исходной системы координат</param>
        /// <param name="final">Конечная система координат</param>
        /// <param name="finalPoints">Массив точек из конечной системы координат</param>
        /// <returns>Матрица линейного перобразования размерности (final.Rows х inital.Columns+1)</returns>
        public static Matrix CreateMatrix(
            ICoordinateSystem inital, IPointNd[] initalPoints,
            ICoordinateSystem final, IPointNd[] finalPoints
            )
        {
            //проверка корректности задания пар точек 
            if (initalPoints.Length != finalPoints.Length)
                throw new ArgumentException("Разное количество точек!");
            // Pairs are matched by index, and every point must use the exact system instance
            // passed in.
            for (int i = 0; i < initalPoints.Length; i++)
            {
                if (!ReferenceEquals(initalPoints[i].CoordinateSystem, inital))
                    throw new ArgumentException($"Точка задана не в исходной системе координат {initalPoints[i]}");
                if (!ReferenceEquals(finalPoints[i].CoordinateSystem, final))
                    throw new ArgumentException($"Точка задана не в конечной системе координат {finalPoints[i]}");
            }

            //создание матрицы
            var initalDim = inital.Dimension;//исходная размерность
            var finalDim = final.Dimension;//конечная размерность
            var linTransfMatr = new Matrix(finalDim, initalDim + 1);//матрица преобразования

            //подготовка исходных матриц из трёхточечных матриц Xin,Xout и Qin,Qout
            var matrx = new Matrix(initalPoints.Length, initalDim + 1);
            for (int i = 0; i < initalPoints.Length; i++)
            {
                for (int j = 0; j < initalDim; j++)
                    matrx[i, j] = initalPoints[i][j];
                // The constant 1 column lets the fit find the translation together with the linear
                // part.
                matrx[i, initalDim] = 1;
            }

            //A*X = Q метод наименьших квадратов X'*Q = (X'X)*A
            var matrxtrans = MatrixAlgebra.Transform(matrx);
            // X'X is square of size inital.Dimension + 1 and must be invertible. That needs at
            // least inital.Dimension + 1 points that do not lie in one hyperplane, for example
            // three non-collinear points in 2D. With exactly that many points the fit is exact.
            var matrxz = matrxtrans * matrx;
            // The inverse is computed once and reused for every output coordinate.
            matrxz = MatrixAlgebra.InverseMatrix(matrxz);

            //решение матричного уравнения "A*X=Q"
            for (int j = 0; j < finalDim; j++)
            {
                var matrq = new Column(finalPoints.Length);
                for (int i = 0; i < initalPoints.Length; i++)
                    matrq[i] = finalPoints[i][j];
                // Least-squares solution for output coordinate j; its inital.Dimension + 1 values
                // form row j of the transform.
                matrq = matrxz * matrxtrans * matrq;

                //заполнение матрицы преобразования
                for (int i = 0; i < matrq.Rows; i++)
                    linTransfMatr[j, i] = matrq[i];
            }

            //возвращение матрицы линейного преобразования
            return linTransfMatr;
        }
    }
}
