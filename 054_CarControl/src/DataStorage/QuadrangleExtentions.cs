/*
 * Converts a four-corner quadrangle to an axis-aligned rectangle and tests it for the all-zero
 * state. Both public conversion methods first turn the corners into a four-point array with
 * ToPoints and then take the minimum and maximum X and Y over those points, so a tilted quadrangle
 * yields the smallest upright rectangle enclosing it.
 */
using Dalledor;
using Dalledor.Primitives;

namespace CarControl.DataStorage
{
    public static class QuadrangleExtentions
    {
        /// <summary>
        /// True only when all eight corner coordinates are zero; a single non-zero coordinate makes
        /// it non-empty.
        /// </summary>
        public static bool IsEmpty(this IQuadrangleCoordinates coordinates)
        {
            Verify.Argument.IsNotNull(coordinates, nameof(coordinates));

            return coordinates.X0 == 0 &&
                   coordinates.Y0 == 0 &&
                   coordinates.X1 == 0 &&
                   coordinates.Y1 == 0 &&
                   coordinates.X2 == 0 &&
                   coordinates.Y2 == 0 &&
                   coordinates.X3 == 0 &&
                   coordinates.Y3 == 0;
        }

        /// <summary>
        /// Example: corners (10,5), (30,8), (28,20), (12,18) give left 10, top 5, right 30, bottom
        /// 20.
        /// </summary>
        public static Dalledor.Primitives.Rectangle ToRectangle([NotNull] this IQuadrangleCoordinates quadrangle)
        {
            Verify.Argument.IsNotNull(quadrangle, nameof(quadrangle));
            return quadrangle.ToPoints().ToBoundedRectangle();
        }

        /// <summary>
        /// Computes the same min/max bounds as ToRectangle, through the private ToRectangle
        /// overload on the point array.
        /// </summary>
        public static Dalledor.Primitives.Rectangle ToRectangleDalledorPrimitives([NotNull] this IQuadrangleCoordinates quadrangle)
        {
            Verify.Argument.IsNotNull(quadrangle, nameof(quadrangle));
            return quadrangle.ToPoints().ToRectangle();
        }

        /// <summary>
        /// Corners are kept in order 0 to 3; the bounding calculation does not depend on that
        /// order.
        /// </summary>
        private static Point[] ToPoints([NotNull] this IQuadrangleCoordinates quadrangle)
        {
            Verify.Argument.IsNotNull(quadrangle, nameof(quadrangle));

            return new[]
            {
                new Point(quadrangle.X0, quadrangle.Y0), new Point(quadrangle.X1, quadrangle.Y1),
                new Point(quadrangle.X2, quadrangle.Y2), new Point(quadrangle.X3, quadrangle.Y3),
            };
        }

        /// <summary>
        /// Starts all four bounds at the first point and widens them with each later point; a null
        /// or empty array yields a default Rectangle.
        /// </summary>
        private static Dalledor.Primitives.Rectangle ToBoundedRectangle(this Point[] points)
        {
            if (points == null || points.Length == 0)
            {
                return new Dalledor.Primitives.Rectangle();
            }

            var leftX = points[0].X;
            var topY = points[0].Y;
            var rightX = points[0].X;
            var bottomY = points[0].Y;

            for (var i = 1; i < points.Length; i++)
            {
                var point = points[i];

                if (point.X < leftX)
                {
                    leftX = point.X;
                }

                if (point.Y < topY)
                {
                    topY = point.Y;
                }

                if (point.X > rightX)
                {
                    rightX = point.X;
                }

                if (point.Y > bottomY)
                {
                    bottomY = point.Y;
                }
            }

            return Dalledor.Primitives.Rectangle.FromLTRB(leftX, topY, rightX, bottomY);
        }

        /// <summary>
        /// Same scan as ToBoundedRectangle: minimum X and Y become left and top, maximum X and Y
        /// become right and bottom.
        /// </summary>
        private static Dalledor.Primitives.Rectangle ToRectangle(this Point[] points)
        {
            if (points == null || points.Length == 0)
            {
                return new Dalledor.Primitives.Rectangle();
            }

            var leftX = points[0].X;
            var topY = points[0].Y;
            var rightX = points[0].X;
            var bottomY = points[0].Y;

            for (var i = 1; i < points.Length; i++)
            {
                var point = points[i];

                if (point.X < leftX)
                {
                    leftX = point.X;
                }

                if (point.Y < topY)
                {
                    topY = point.Y;
                }

                if (point.X > rightX)
                {
                    rightX = point.X;
                }

                if (point.Y > bottomY)
                {
                    bottomY = point.Y;
                }
            }

            return Dalledor.Primitives.Rectangle.FromLTRB(leftX, topY, rightX, bottomY);
        }
    }
}
