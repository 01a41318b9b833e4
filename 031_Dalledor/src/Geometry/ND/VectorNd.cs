using System;
using Dalledor.Algebra.Matrix;
using Dalledor.Geometry.CoordinateSystem;

namespace Dalledor.Geometry.ND
{
    using Math = System.Math;
    /// <summary>
    ///     Представляет вектор в n-мерном пространстве
    /// </summary>
    [Serializable]
    public sealed class VectorNd : IVectorNd
    {
        #region Constructors

        /// <summary>
        ///     Создает вектор из матричной колонки. Координатная система текущего пространства выбирается автоматически.
        /// </summary>
        /// <param name="column">Матричная колонка, определяющая значения координат </param>
        public VectorNd(Column column) : this(column, WorldSystemCoordinates.GetCoordinateSystem(column.Rows))
        {
        }
        /// <summary>
        ///     Создает вектор из заранее созданной в координатной системе.
        ///     Значения координат устанавливаются по умолчанию и равняются "0".
        /// </summary>
        /// <param name="cs">Координатная система</param>
        public VectorNd(ICoordinateSystem cs) : this(new Column(cs.Dimension), cs)
        {
        }
        /// <summary>
        ///     Создает вектор из заранее созданной в координатной системе.
        /// </summary>
        /// <param name="coords">Массив координат</param>
        /// <param name="cs">Координатная система, к которой привязан вектор</param>
        public VectorNd(double[] coords, ICoordinateSystem cs) : this((Column) coords, cs)
        {
        }
        /// <summary>
        ///     Создает вектор из заранее созданной в координатной системе.
        /// </summary>
        /// <param name="coords">Массив координат</param>
        /// <param name="cs">Координатная система, к которой привязан вектор</param>
        public VectorNd(Column coords, ICoordinateSystem cs)
        {
            // Every constructor ends here, so a vector always has exactly cs.Dimension
            // coordinates; a mismatch throws ArgumentException.
            if (coords.Rows != cs.Dimension)
                throw new ArgumentException("Размерность вектора должна совпадать с размерностью координатной системы.");
            CoordinateArray = new Column(coords);
            CoordinateSystem = cs;
        }
        /// <summary>
        ///     Создает вектор из массива координат. Координатная система текущего пространства выбирается автоматически.
        /// </summary>
        /// <param name="coords">Значения координат</param>
        public VectorNd(params double[] coords) : this((Column) coords)
        {
        }
        /// <summary>
        ///     Создает вектор из заранее созданной в координатной системе.
        /// </summary>
        /// <param name="cs">Координатная система, к которой привязан вектор</param>
        /// <param name="coords">Массив координат </param>
        public VectorNd(ICoordinateSystem cs, params double[] coords) : this((Column) coords, cs)
        {
        }

        #endregion

        #region Properties

        public Column CoordinateArray { get; }
        /// <summary>
        /// Indexes outside 0..Rows-1 throw ArgumentException, not IndexOutOfRangeException. The
        /// setter writes into CoordinateArray, so a vector stays mutable even though the property
        /// has no setter.
        /// </summary>
        public double this[int idx]
        {
            get
            {
                var n = CoordinateArray.Rows;
                if (idx < 0 || idx >= n)
                    throw new ArgumentException("Индекс за пределами массивами.");
                return CoordinateArray[idx];
            }
            set
            {
                var n = CoordinateArray.Rows;
                if (idx < 0 || idx >= n)
                    throw new ArgumentException("Индекс за пределами массивами.");
                CoordinateArray[idx] = value;
            }
        }
        /// <summary>
        /// Recomputed on each read; for (3, 4) it is sqrt(25) = 5.
        /// </summary>
        public double Magnitude => Math.Sqrt(SumComponentSqrs(this));
        public ICoordinateSystem CoordinateSystem { get; }

        #endregion

        #region Operation

        public static IVectorNd operator +(VectorNd v1, VectorNd v2)
        {
            // ICoordinateSystem is an interface, so != compares references: two distinct systems
            // of equal dimension still count as different and throw.
            if (v1.CoordinateSystem != v2.CoordinateSystem)
                throw new ArgumentException("Вектора v1 и v2 в различных системах координат.");
            // The sum is created by the left operand's system, so the runtime type of the result
            // is whatever that system's CreateVector returns.
            return v1.CoordinateSystem.CreateVector(v1.CoordinateArray + v2.CoordinateArray);
        }
        public static IVectorNd operator -(VectorNd v1, VectorNd v2)
        {
            if (v1.CoordinateSystem != v2.CoordinateSystem)
                throw new ArgumentException("Вектора v1 и v2 в различных системах координат.");
            return v1.CoordinateSystem.CreateVector(v1.CoordinateArray - v2.CoordinateArray);
        }
        // ReSharper disable once InconsistentNaming
        /// <summary>
        ///     Скалярное умножение векторов
        /// </summary>
        public static double operator *(VectorNd v1,VectorNd v2)
        {
            // Same reference rule as for addition; the result is a number, e.g. (1, 2) * (3, 4) =
            // 11.
            if (v1.CoordinateSystem != v2.CoordinateSystem)
                throw new ArgumentException("Вектора v1 и v2 в различных системах координат.");
            return (MatrixAlgebra.Transform(v1.CoordinateArray))*v2.CoordinateArray;
        }
        /// <summary>
        ///     Умножает вектор на число, возвращает результат умножения
        /// </summary>
        /// <param name="v1">Вектор</param>
        /// <param name="lambda">Число</param>
        /// <returns>Вектор типа "IVectorNd"</returns>
        public static IVectorNd operator *(VectorNd v1, double lambda)
        {
            // Only one vector is involved, so no system check is needed; the result stays in v1's
            // system.
            return v1.CoordinateSystem.CreateVector(v1.CoordinateArray*lambda);
        }
        public static IVectorNd operator *(double lambda, VectorNd v1)
        {
            // Delegates so that both operand orders give the same result.
            return v1*lambda;
        }
        public static IVectorNd operator /(VectorNd v1, double lambda)
        {
            return v1.CoordinateSystem.CreateVector(v1.CoordinateArray/lambda);
        }
        public static IVectorNd operator -(VectorNd v1)
        {
            return v1.CoordinateSystem.CreateVector(-v1.CoordinateArray);
        }
        #endregion

        #region Static methods

        /// <summary>
        ///     Суммирует квадраты значений в массиве координат вектора
        /// </summary>
        /// <param name="vec">Вектор, с которым работает функция</param>
        /// <returns>Квадарт модуля вектора</returns>
        public static double SumComponentSqrs(IVectorNd vec)
        {
            // Squared length, e.g. 25 for (3, 4); a vector with no rows gives 0.
            var res = 0.0;
            for (int i = 0, n = vec.CoordinateArray.Rows; i < n; i++)
                res += vec[i]*vec[i];
            return res;
        }

        /// <summary>
        ///     Осуществляет скалярное произведение векторов
        /// </summary>
        /// <param name="v1">Вектор</param>
        /// <param name="v2">Вектор</param>
        /// <returns>Скалярное произведение векторов</returns>
        public static double DotProduct(IVectorNd v1, IVectorNd v2)
        {
            // The same-system check by reference also guarantees both vectors have v1's row count,
            // which the loop relies on.
            if (v1.CoordinateSystem != v2.CoordinateSystem)
                throw new ArgumentException("Вектора v1 и v2 в различных системах координат.");
            double result = 0;
            for (int i = 0, n = v1.CoordinateArray.Rows; i < n; i++)
                result += v1[i]*v2[i];
            return result;
        }

        /// <summary>
        ///     Метод определяет, является ли вектор ортом (то есть его модуль равен "1")
        /// </summary>
        /// <param name="vec">Вектор</param>
        /// <returns>Значение логического типа</returns>
        public static bool IsUnitVector(IVectorNd vec)
        {
            return vec.Magnitude == 1;
        }

        /// <summary>
        ///     Метод возвращает нормализованный (единичный) вектор
        /// </summary>
        /// <param name="vec">Вектор, который необходимо нормализовать</param>
        /// <returns>Новый вектор типа "IVectorNd", являющийся исходным, но нормализованным</returns>
        public static IVectorNd NormalizedVector(IVectorNd vec)
        {
            // Only an exactly zero length is rejected here.
            var length = vec.Magnitude;
            if (length == 0)
                throw new ArgumentException("Вектор не может быть нормализован, т.к. его модуль равен \"0\" ");
            return vec.CoordinateSystem.CreateVector(vec.CoordinateArray/length);
        }

        /// <summary>
        ///     Считает угол между векторами ("входит" в угол v1 и "выходит" из угла v2)
        /// </summary>
        /// <param name="v1">Вектор</param>
        /// <param name="v2">Вектор</param>
        /// <returns>Величина угла в радианах</returns>
        public static double Angle(IVectorNd v1, IVectorNd v2)
        {
            if (v1.CoordinateSystem != v2.CoordinateSystem)
                throw new ArgumentException("Вектора v1 и v2 в различных системах координат.");

            // Result is in [0, π], e.g. π/2 for (1, 0) and (0, 1). A zero-length argument makes
            // the quotient 0/0, which yields NaN rather than an exception.
            return Math.Acos(DotProduct(v1, v2)/(v1.Magnitude*v2.Magnitude));
        }

        /// <summary>
        ///     Метод определяет, являются ли вектора ортогональными (то есть их скалярное произведение равно 0)
        /// </summary>
        /// <param name="v1">Вектор</param>
        /// <param name="v2">Вектор</param>
        /// <returns>Значение буллевого типа</returns>
        public static bool IsPerpendicular(IVectorNd v1, IVectorNd v2)
        {
            return DotProduct(v1, v2) == 0;
        }

        #endregion
        public override string ToString()
        {
            // Reads element 0 before the loop, so at least one coordinate is assumed; for (1, 2,
            // 3) the text is "Вектор [1;2;3]".
            var tmp = $"Вектор [{CoordinateArray[0]}";
            for (var i = 1; i < CoordinateSystem.Dimension; i++)
                tmp += $";{CoordinateArray[i]}";
            tmp += "]";
            return tmp;
        }
    }
}
