using System;
using System.Diagnostics.CodeAnalysis;
using Dalledor.Primitives;
using Dalledor.Verify;

namespace CarControl
{
    public static class PrimitivesExtensions
    {
        /// <summary>
        /// Convert Rectangle to array of Points
        /// </summary>
        /// <param name="rect">Rectangle coordinates for conversion</param>
        /// <returns>Rectangle as Asrray of Points</returns>
        public static Point[] ToPoints(this Rectangle rect)
        {
            return new Point[]
            {
                new Point(rect.X, rect.Y),
                new Point(rect.Right, rect.Y),
                new Point(rect.Right, rect.Bottom),
                new Point(rect.X, rect.Bottom)
            };
        }

        /// <summary>
        /// Convert points to the rectangle
        /// </summary>
        /// <param name="points">Array of four-points as edjes of rectangle</param>
        /// <exception cref="ArgumentNullException">The <paramref name="points"/> parameter cannot be null</exception>
        /// <returns>Minimum rectangle that covers all of the given points contour</returns>
        [SuppressMessage("Dalledor.StyleCop.CSharp.OrderingRules", "MC2074:TypeParametersMustBePrecededByType", Justification = "Type not changed.")]
        public static Rectangle ToBoundedRectangle(this Point[] points)
        {
            Argument.IsNotNull(points, "points");

            // An empty array gives Rectangle.Empty, while null throws.
            if (points.Length == 0)
            {
                return Rectangle.Empty;
            }
            int minX = points[0].X;
            int minY = points[0].Y;
            int maxX = minX;
            int maxY = minY;
            for (int i = 1; i < points.Length; i++)
            {
                if (points[i].X < minX)
                {
                    minX = points[i].X;
                }
                if (points[i].X > maxX)
                {
                    maxX = points[i].X;
                }
                if (points[i].Y < minY)
                {
                    minY = points[i].Y;
                }
                if (points[i].Y > maxY)
                {
                    maxY = points[i].Y;
                }
            }
            return Rectangle.FromLTRB(minX, minY, maxX, maxY);
        }
    }
}
