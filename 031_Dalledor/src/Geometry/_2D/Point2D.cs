using System;

namespace Dalledor.Geometry._2D
{
    /// <summary>
    /// A point of a 2D coordinate system: an N-dimensional point with two coordinates.
    /// </summary>
    [Serializable]
    public sealed class Point2D : ND.PointNd, IPoint2D
    {
        public Point2D(ICoordinateSystem2D cs) : base(cs) { }

        public Point2D(double x, double y, ICoordinateSystem2D cs) : base(new[] { x, y }, cs) { }

        public double X => this[0];

        public double Y => this[1];

        /// <summary>
        /// The vector from the origin to this point, in the same 2D system.
        /// </summary>
        public new IVector2D RadiusVector => ((ICoordinateSystem2D)CoordinateSystem).CreateVector2D(X, Y);
    }
}
