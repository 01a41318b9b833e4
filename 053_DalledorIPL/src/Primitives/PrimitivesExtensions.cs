/*
 * Converts between normalized polygon areas and crop margins, computes the bounding rectangle of
 * integer points, and builds a matrix holding only selected rectangles of another matrix.
 */
using System;
using System.Collections.Generic;
using Dalledor.Imaging;
using Dalledor.Primitives;

namespace Dalledor.IPL.Primitives
{
    public static class PrimitivesExtensions
    {
        /// <summary>
        /// Размер рамки отсечения.
        /// </summary>
        public static CroppingF ToCropping(this AreaF area)
        {
            if (area.Points.Length == 0)
            {
                return CroppingF.Zero;
            }

            // Coordinates are treated as fractions of the unit square: the minimum starts at 1 and
            // the maximum at 0, and margins are measured inward from each edge. Points (0.1, 0.2)
            // and (0.7, 0.9) give Left 0.1, Top 0.2, Right 0.3, Bottom 0.1. A point outside 0–1
            // yields a negative margin, which the CroppingF constructor checks against.
            float xmin = 1;
            float ymin = 1;
            float xmax = 0;
            float ymax = 0;
            foreach (var p in area.Points)
            {
                if (p.X < xmin)
                {
                    xmin = p.X;
                }

                if (p.Y < ymin)
                {
                    ymin = p.Y;
                }

                if (p.X > xmax)
                {
                    xmax = p.X;
                }

                if (p.Y > ymax)
                {
                    ymax = p.Y;
                }
            }

            return new CroppingF(xmin, ymin, 1 - xmax, 1 - ymax);
        }

        public static AreaF ToArea(this CroppingF crop)
        {
            // Builds the corners in order top-left, top-right, bottom-right, bottom-left, the
            // inverse of ToCropping.
            return new AreaF(new PointF[] { new PointF(crop.Left, crop.Top), new PointF(1 - crop.Right, crop.Top), new PointF(1 - crop.Right, 1 - crop.Bottom), new PointF(crop.Left, 1 - crop.Bottom) });
        }
        
        /// <summary>
        /// Oгибающий прямоугольник для точек.
        /// </summary>
        public static Rectangle ToBoundedRectangle(this Point[] points)
        {
            Verify.Argument.IsNotNull(points, nameof(points));
            // An empty array is rejected, because the bounds start from the first point.
            Verify.Argument.IsFalse(points.Length == 0, nameof(points), "Points array is empty.");

            int xmin = points[0].X;
            int ymin = points[0].Y;
            int xmax = points[0].X;
            int ymax = points[0].Y;
            for (int i = 1; i < points.Length; i++)
            {
                var p = points[i];
                if (p.X < xmin)
                {
                    xmin = p.X;
                }

                if (p.Y < ymin)
                {
                    ymin = p.Y;
                }

                if (p.X > xmax)
                {
                    xmax = p.X;
                }

                if (p.Y > ymax)
                {
                    ymax = p.Y;
                }
            }

            return Rectangle.FromLTRB(xmin, ymin, xmax, ymax);
        }

        public static void CopyTo(this Matrix srcMatrix, Matrix destMatrix, IEnumerable<Rectangle> zones)
        {
            Verify.Argument.IsNotNull(srcMatrix, nameof(srcMatrix));
            Verify.Argument.IsNotNull(destMatrix, nameof(destMatrix));
            Verify.Argument.IsNotNull(zones, nameof(zones));

            // The destination is sized like the source and filled with 127 first. Each zone
            // rectangle is then copied from the source to the same X, Y in the destination.
            destMatrix.Resize(srcMatrix.Width, srcMatrix.Height);
            destMatrix.Fill(127);

            foreach (var rect in zones)
            {
                srcMatrix.CopyTo(destMatrix, rect, rect.X, rect.Y);
            }
        }
    }
}
