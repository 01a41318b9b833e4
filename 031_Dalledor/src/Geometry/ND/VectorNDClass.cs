/*
 * Represents an N-dimensional vector as a Column of exactly Dimension entries, with no homogeneous
 * component, bound to one coordinate system. The binary operators and the static helpers that take
 * two vectors throw unless both share the same coordinate-system instance; scalar operations skip
 * that check. Each vector-valued operator builds its result through the owning system's
 * CreateVector, which checks the length again. Constructors without a system take one from
 * WorldSystemCoordinates by coordinate count.
 */
using System;
using Dalledor.Algebra.Matrix;
using IVectorND = Dalledor.Geometry.ND.IVectorNd;
using Dalledor.Geometry.CoordinateSystem;

namespace Dalledor.Geometry.ND
{
    using Math = System.Math;
    [Serializable]
    public sealed class VectorND : IVectorND
    {
        public VectorND(Column column)
            : this(column, WorldSystemCoordinates.GetCoordinateSystem(column.Rows))
        {
        }

        public VectorND(ICoordinateSystem cs)
            : this(new Column(cs.Dimension), cs)
        {
        }

        public VectorND(double[] coords, ICoordinateSystem cs)
            : this((Column)coords, cs)
        {
        }

        /// <summary>
        /// Every other constructor chains to this one, so they all share this row-count check
        /// against cs.
        /// </summary>
        public VectorND(Column coords, ICoordinateSystem cs)
        {
            if (coords.Rows != cs.Dimension)
            {
                throw new ArgumentException("Размерность вектора должна совпадать с размерностью координатной системы.");
            }

            CoordinateArray = new Column(coords);
            CoordinateSystem = cs;
        }

        public VectorND(params double[] coords)
            : this((Column)coords)
        {
        }

        /// <summary>
        /// Overload that takes the system first and the values as params, e.g. new VectorND(cs, 3,
        /// 4) in a 2D system.
        /// </summary>
        public VectorND(ICoordinateSystem cs, params double[] coords)
            : this((Column)coords, cs)
        {
        }

        public Column CoordinateArray { get; }

        public double this[int idx]
        {
            get
            {
                var size = CoordinateArray.Rows;
                if (idx < 0 || idx >= size)
                {
                    throw new ArgumentException("Индекс за пределами массивами.");
                }
                return CoordinateArray[idx];
            }
            set
            {
                var size = CoordinateArray.Rows;
                if (idx < 0 || idx >= size)
                {
                    throw new ArgumentException("Индекс за пределами массивами.");
                }
                CoordinateArray[idx] = value;
            }
        }

        #region Public properties

        /// <summary>
        /// Euclidean length: (3,4) gives sqrt(9 + 16) = 5.
        /// </summary>
        public double Magnitude
        {
            get { return Math.Sqrt(SumComponentSqrs(this)); }
        }

        public ICoordinateSystem CoordinateSystem { get; }

        #endregion

        #region Operators

        /// <summary>
        /// Adds the columns component by component; the result is a new vector in v1's system.
        /// </summary>
        public static IVectorND operator +(VectorND v1, VectorND v2)
        {
            if (v1.CoordinateSystem != v2.CoordinateSystem)
            {
                throw new ArgumentException("Вектора v1 и v2 в различных системах координат.");
            }

            return v1.CoordinateSystem.CreateVector(v1.CoordinateArray + v2.CoordinateArray);
        }

        public static IVectorND operator -(VectorND v1, VectorND v2)
        {
            if (v1.CoordinateSystem != v2.CoordinateSystem)
            {
                throw new ArgumentException("Вектора v1 и v2 в различных системах координат.");
            }

            return v1.CoordinateSystem.CreateVector(v1.CoordinateArray - v2.CoordinateArray);
        }

        /// <summary>
        /// Dot product, the same value DotProduct computes by looping, e.g. (1,2)·(3,4) = 3 + 8 =
        /// 11.
        /// </summary>
        public static double operator *(VectorND v1, VectorND v2)
        {
            if (v1.CoordinateSystem != v2.CoordinateSystem)
            {
                throw new ArgumentException("Вектора v1 и v2 в различных системах координат.");
            }

            return MatrixAlgebra.Transform(v1.CoordinateArray) * v2.CoordinateArray;
        }

        /// <summary>
        /// Scaling does no system check and keeps v1's system.
        /// </summary>
        public static IVectorND operator *(VectorND v1, double lambda)
        {
            return v1.CoordinateSystem.CreateVector(v1.CoordinateArray * lambda);
        }

        public static IVectorND operator *(double lambda, VectorND v1)
        {
            return v1 * lambda;
        }

        public static IVectorND operator /(VectorND v1, double lambda)
        {
            return v1.CoordinateSystem.CreateVector(v1.CoordinateArray / lambda);
        }

        public static IVectorND operator -(VectorND v1)
        {
            return v1.CoordinateSystem.CreateVector(-v1.CoordinateArray);
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Sum of squared components, read through the indexer; Magnitude takes its square root.
        /// </summary>
        public static double SumComponentSqrs(IVectorND vec)
        {
            var sum = 0.0;
            var size = vec.CoordinateArray.Rows;

            for (int i = 0; i < size; i++)
            {
                sum += vec[i] * vec[i];
            }
            return sum;
        }

        public static double DotProduct(IVectorND v1, IVectorND v2)
        {
            if (v1.CoordinateSystem != v2.CoordinateSystem)
            {
                throw new ArgumentException("Вектора v1 и v2 в различных системах координат.");
            }
            var ret = 0.0;
            var size = v1.CoordinateArray.Rows;

            for (int i = 0; i < size; i++)
            {
                ret += v1[i] * v2[i];
            }
            return ret;
        }

        /// <summary>
        /// Compares the length to 1 exactly, with no tolerance.
        /// </summary>
        public static bool IsUnitVector(IVectorND vec)
        {
            return vec.Magnitude == 1;
        }

        public static IVectorND NormalizedVector(IVectorND vec)
        {
            var norm = vec.Magnitude;
            // A zero-length vector would mean dividing by zero, so it is rejected; otherwise (3,4)
            // becomes (0.6, 0.8).
            if (norm == 0)
            {
                throw new ArgumentException("Вектор не может быть нормализован, т.к. его модуль равен \"0\" ");
            }

            return vec.CoordinateSystem.CreateVector(vec.CoordinateArray / norm);
        }

        public static double Angle(IVectorND v1, IVectorND v2)
        {
            if (v1.CoordinateSystem != v2.CoordinateSystem)
            {
                throw new ArgumentException("Вектора v1 и v2 в различных системах координат.");
            }

            // Acos gives the result in radians: (1,0) and (0,1) have dot product 0, so the angle
            // is π/2. If either vector has length zero, the dot product is also zero, 0/0 is NaN,
            // and NaN is returned.
            return Math.Acos(DotProduct(v1, v2) / (v1.Magnitude * v2.Magnitude));
        }

        public static bool IsPerpendicular(IVectorND v1, IVectorND v2)
        {
            // Mismatched systems throw inside DotProduct; only an exact zero dot product counts as
            // perpendicular.
            return DotProduct(v1, v2) == 0;
        }

        public override string ToString()
        {
            // Writes element 0 first, then each later element with a leading semicolon, e.g.
            // "Вектор [1;2]".
            var retVal = string.Format("Вектор [{0}", CoordinateArray[0]);

            for (int i = 1; i < CoordinateSystem.Dimension; i++)
            {
                retVal += ";" + CoordinateArray[i];
            }

            retVal += "]";

            return retVal;
        }

        #endregion
    }
}
