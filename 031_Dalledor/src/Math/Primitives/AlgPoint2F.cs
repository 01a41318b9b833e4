/*
 * A mutable float point that converts explicitly to and from the Dalledor.Primitives PointF and
 * Point types. It also converts implicitly to and from AlgVector2F, which lets the geometry code
 * cast freely between points and vectors.
 */
using System;
using Dalledor.Primitives;

namespace Dalledor.Math.Primitives
{
    public struct AlgPoint2F
    {
        public float X;
        public float Y;

        public AlgPoint2F(float x, float y)
        {
            X = x;
            Y = y;
        }

        public Dalledor.Primitives.PointF ToDalledor()
        {
            return new Dalledor.Primitives.PointF(X, Y);
        }

        public static explicit operator AlgPoint2F(Dalledor.Primitives.PointF point)
        {
            return new AlgPoint2F(point.X, point.Y);
        }
        public static explicit operator AlgPoint2F(Dalledor.Primitives.Point point)
        {
            return new AlgPoint2F(point.X, point.Y);
        }

        public static explicit operator Dalledor.Primitives.PointF(AlgPoint2F point)
        {
            return point.ToDalledor();
        }
        public static explicit operator Dalledor.Primitives.Point(AlgPoint2F point)
        {
            // The cast to int truncates toward zero, so (2.7, -2.7) becomes (2, -2).
            return new Dalledor.Primitives.Point((int)point.X, (int)point.Y);
        }

        public static implicit operator AlgPoint2F(AlgVector2F vector)
        {
            return new AlgPoint2F(vector.X, vector.Y);
        }
        public static implicit operator AlgVector2F(AlgPoint2F point)
        {
            return new AlgVector2F(point.X, point.Y);
        }
    }
}
