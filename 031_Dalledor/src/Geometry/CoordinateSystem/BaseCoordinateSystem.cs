/*
 * Holds a dimension and a name and supplies virtual factories that create PointNd and VectorNd
 * bound to this system, either empty, from a double array or from a Column; subclasses can
 * override them.
 */
using System;
using Dalledor.Algebra.Matrix;
using Dalledor.Geometry.ND;

namespace Dalledor.Geometry.CoordinateSystem
{
    [Serializable]
    public abstract class BaseCoordinateSystem : ICoordinateSystem
    {
        /// <summary>
        /// Systems created without a name are called "DefaultName".
        /// </summary>
        protected BaseCoordinateSystem(int dimention) : this(dimention, "DefaultName") { }

        protected BaseCoordinateSystem(int dimention, string name)
        {
            Dimension = dimention;
            Name = name;
        }

        #region ICoordinateSystem Members

        public int Dimension { get; }

        public virtual IPointNd CreatePoint()
        {
            return new PointNd(this);
        }

        /// <summary>
        /// The array is cast to Column before it reaches PointNd, so both array and Column callers
        /// end up on the same constructor.
        /// </summary>
        public virtual IPointNd CreatePoint(double[] p)
        {
            return new PointNd((Column) p, this);
        }

        public virtual IPointNd CreatePoint(Column p)
        {
            return new PointNd(p, this);
        }

        public virtual IVectorNd CreateVector()
        {
            return new VectorNd(this);
        }

        public virtual IVectorNd CreateVector(double[] v)
        {
            return new VectorNd(v, this);
        }

        public virtual IVectorNd CreateVector(Column v)
        {
            return new VectorNd(v, this);
        }

        public string Name { get; }

        #endregion
    }
}
