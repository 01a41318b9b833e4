/*
 * Two-dimensional Cartesian system that creates Point2D and Vector2D objects, either empty or from
 * x and y. The coordinate forms go through private Column overloads, and these reject any column
 * whose length is not 2.
 */
using System;
using Dalledor.Algebra.Matrix;
using Dalledor.Geometry.CoordinateSystem;
using Dalledor.Geometry.ND;

namespace Dalledor.Geometry._2D
{
    [Serializable]
    public sealed class Decart2DCoordinateSystem : BaseCoordinateSystem, ICoordinateSystem2D, ICoordinateSystem
    {
        #region Constructor

        public Decart2DCoordinateSystem() : base(2) { }
        public Decart2DCoordinateSystem(string name) : base(2, name) { }

        #endregion

        #region 2D Methods

        public IPoint2D CreatePoint2D()
        {
            return new Point2D(this);
        }

        public IPoint2D CreatePoint2D(double x, double y)
        {
            return CreatePoint2D((Column) new double[] {x, y});
        }

        private IPoint2D CreatePoint2D(Column p)
        {
            if (p.Rows != 2)
                throw new ArgumentException("Длинна колонки не равна 2!");
            return new Point2D(p[0], p[1], this);
        }

        public IVector2D CreateVector2D()
        {
            return new Vector2D(this);
        }

        public IVector2D CreateVector2D(double x, double y)
        {
            return CreateVector2D((Column) new double[] {x, y});
        }

        private IVector2D CreateVector2D(Column v)
        {
            if (v.Rows != 2)
                throw new ArgumentException("Длинна вектора должна быть 2!");
            return new Vector2D(v, this);
        }

        #endregion

        /// <summary>
        /// Listing ICoordinateSystem again in the base list makes these explicit methods the
        /// interface mapping. Code calling CreatePoint or CreateVector through the interface
        /// therefore gets 2D objects, while calls on the class type still reach the inherited
        /// PointNd and VectorNd factories.
        /// </summary>
        IPointNd ICoordinateSystem.CreatePoint()
        {
            return CreatePoint2D();
        }
        IPointNd ICoordinateSystem.CreatePoint(double[] p)
        {
            // A double array of the wrong length is cast to Column and then rejected by the length
            // check in CreatePoint2D.
            return CreatePoint2D((Column) p);
        }
        IPointNd ICoordinateSystem.CreatePoint(Column p)
        {
            return CreatePoint2D(p);
        }
        IVectorNd ICoordinateSystem.CreateVector()
        {
            return CreateVector2D();
        }
        IVectorNd ICoordinateSystem.CreateVector(double[] v)
        {
            return CreateVector2D((Column) v);
        }
        IVectorNd ICoordinateSystem.CreateVector(Column v)
        {
            return CreateVector2D(v);
        }
    }
}
