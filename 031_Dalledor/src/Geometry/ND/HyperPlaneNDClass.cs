using System;
using Dalledor.Algebra.Matrix;
using IPointND = Dalledor.Geometry.ND.IPointNd;
using IVectorND = Dalledor.Geometry.ND.IVectorNd;

namespace Dalledor.Geometry.ND
{
    /// <summary>
    /// A hyperplane given by one point on it and a normal vector, both in the same coordinate
    /// system.
    /// </summary>
    public sealed class HyperPlaneND : IHyperPlane
    {
        public HyperPlaneND(IPointND point, IVectorND normal)
        {
            // Interface operands are compared by reference, so two distinct system instances of
            // equal dimension are still rejected.
            if (point.CoordinateSystem != normal.CoordinateSystem)
            {
                throw new ArgumentException("Элементы заданы в разных системах координат!");
            }

            CoordinateSystem = point.CoordinateSystem;
            Point = point;
            Normal = normal;
        }

        public CoordinateSystem.ICoordinateSystem CoordinateSystem { get; private set; }

        public bool IsContainse(IPointND point)
        {
            if (point.CoordinateSystem != CoordinateSystem)
            {
                throw new ArgumentException("Точка задана в другой системе координат.");
            }

            // A point is on the plane when its offset from Point has zero dot product with Normal,
            // e.g. plane through (1,0) with normal (0,1): point (5,0) gives (4,0)·(0,1) = 0. Below
            // 0.001 counts as zero, as in Ray.
            return System.Math.Abs(MatrixAlgebra.Transform(point.RadiusVector.CoordinateArray - Point.RadiusVector.CoordinateArray) * Normal.CoordinateArray) < 0.001;
        }

        public IPointND Point { get; private set; }
        public IVectorND Normal { get; private set; }
    }
}
