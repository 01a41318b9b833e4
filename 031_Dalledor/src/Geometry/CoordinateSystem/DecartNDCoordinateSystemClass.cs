/*
 * Cartesian coordinate system of fixed dimension with an identity basis that builds its own points
 * and vectors. Each create method binds the new object to this instance, and PointND and VectorND
 * compare coordinate systems by reference. Array and Column inputs must match Dimension, or an
 * ArgumentException with no message is thrown.
 */
using System;
using Dalledor.Algebra.Matrix;
using IPointND = Dalledor.Geometry.ND.IPointNd;
using IVectorND = Dalledor.Geometry.ND.IVectorNd;
using Dalledor.Geometry.ND;

namespace Dalledor.Geometry.CoordinateSystem
{
    [Serializable]
    public class DecartNDCoordinateSystem : ICoordinateSystem
    {
        public DecartNDCoordinateSystem(int dim)
        {
            // Dimension must be set before the next two lines, since new PointND(this) and each
            // VectorND size their columns from it.
            Basis = null;
            Dimension = dim;
            // Origin is the point with all Cartesian coordinates zero plus the homogeneous 1 that
            // PointND appends.
            Origin = new PointND(this);
            Basis = GetBasisVectors(dim);
        }

        public PointND Origin { get; }

        public IVectorND[] Basis { get; }

        public int Dimension { get; private set; }

        public IPointND CreatePoint(double[] coords)
        {
            if (coords.Length != Dimension)
            {
                throw new ArgumentException();
            }

            // coords holds only the Dimension Cartesian values; PointND adds the trailing 1
            // itself.
            return new PointND((Column)coords, this);
        }

        public IPointND CreatePoint(Column coords)
        {
            if (coords.Rows != Dimension)
            {
                throw new ArgumentException();
            }

            return new PointND(coords, this);
        }

        public IPointND CreatePoint()
        {
            return new PointND(this);
        }

        public IVectorND CreateVector()
        {
            return new VectorND(this);
        }

        public IVectorND CreateVector(double[] coords)
        {
            if (coords.Length != Dimension)
            {
                throw new ArgumentException();
            }

            return new VectorND(coords, this);
        }

        public IVectorND CreateVector(Column coords)
        {
            if (coords.Rows != Dimension)
            {
                throw new ArgumentException();
            }

            return new VectorND(coords, this);
        }

        /// <summary>
        /// Builds the identity basis: for dimension 3, vector i has 1 at index i and 0 elsewhere,
        /// giving (1,0,0), (0,1,0) and (0,0,1).
        /// </summary>
        IVectorND[] GetBasisVectors(int dimension)
        {
            var el = new VectorND[dimension];
            for (int i = 0; i < dimension; ++i)
            {
                var temp = new double[dimension];
                for (int j = 0; j < dimension; ++j)
                {
                    temp[j] = (i == j) ? 1 : 0;
                }
                el[i] = new VectorND(temp, this);
            }

            return el;
        }
    }
}
