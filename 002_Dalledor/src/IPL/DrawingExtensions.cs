/*
 * Extension helpers that convert between matrix, rectangle and point forms. CopyTo expands a
 * boolean matrix into a matrix of any unmanaged element type, and the two ToPoints overloads list
 * a rectangle's four corners clockwise on screen from the top-left. CloneToColor turns a matrix of
 * doubles into colours, and the ToBoundedRectangle overloads find the axis-aligned box around a
 * point array.
 */
using System.Drawing;
using Dalledor.Imaging;
using Dalledor.IPL.Primitives;

namespace Dalledor.IPL;
using Math = System.Math;

/// <summary>
///  Provides extension methods for drawing primitives and matrices.
/// </summary>
public static class DrawingExtensions
{
    public static void CopyTo<T>(this BinaryMatrix source, BaseMatrix<T> destination, T @false, T @true) where T : unmanaged
    {
        destination.Resize(source.Width, source.Height);
        for (int i = 0; i < source.Data.Length; i++)
        {
            destination.Data[i] = source.Data[i] ? @true : @false;
        }
    }

    public static Point[] ToPoints(this Rectangle rect) => [
        rect.Location,
        new(rect.Right, rect.Top),
        new(rect.Right, rect.Bottom),
        new(rect.Left, rect.Bottom)
    ];

    public static PointF[] ToPoints(this RectangleF rect) => [
        rect.Location,
        new(rect.Right, rect.Top),
        new(rect.Right, rect.Bottom),
        new(rect.Left, rect.Bottom)
    ];

    /// <summary>
    /// Expects values in [-π, π] and maps them linearly onto 0..255, so 0 gives 127.5, truncated to
    /// 127, and π gives 255. The first two colour arguments both get that byte and the third is
    /// zero.
    /// </summary>
    public static ColorMatrix CloneToColor(this BaseMatrix<double> matrix)
    {
        ColorMatrix cm = new(matrix.Width, matrix.Height);

        for (int c = 0; c < matrix.Data.Length; c++)
        {
            byte component = (byte)((matrix.Data[c] / Math.PI / 2 + 0.5) * 255);
            cm.Data[c] = new(component, component, 0);
        }

        return cm;
    }

    /// <summary>
    /// Null and empty arrays are rejected by Verify. FromLTRB makes the width max − min, so the
    /// points (1,2) and (4,7) give X=1, Y=2, Width=3, Height=5.
    /// </summary>
    public static Rectangle ToBoundedRectangle(this Point[] points)
    {
        Verify.Argument.IsNotNull(points);
        Verify.Argument.IsFalse(points.Length == 0, nameof(points), "Points array is empty.");

        // Seeding every bound from the first point lets the loop start at index 1 and keeps a
        // single point valid, giving a zero-size rectangle.
        int minX = points[0].X, minY = points[0].Y, maxX = points[0].X, maxY = points[0].Y;

        for (int p = 1; p < points.Length; p++)
        {
            Point point = points[p];

            if (point.X < minX)
            {
                minX = point.X;
            }

            if (point.Y < minY)
            {
                minY = point.Y;
            }

            if (point.X > maxX)
            {
                maxX = point.X;
            }

            if (point.Y > maxY)
            {
                maxY = point.Y;
            }
        }

        return Rectangle.FromLTRB(minX, minY, maxX, maxY);
    }

    /// <summary>
    /// Float twin of the integer overload, with the same null and empty checks and the same min/max
    /// scan.
    /// </summary>
    public static RectangleF ToBoundedRectangle(this PointF[] points)
    {
        Verify.Argument.IsNotNull(points);
        Verify.Argument.IsFalse(points.Length == 0, nameof(points), "Points array is empty.");

        float minX = points[0].X, minY = points[0].Y, maxX = points[0].X, maxY = points[0].Y;

        for (int p = 1; p < points.Length; p++)
        {
            PointF point = points[p];

            if (point.X < minX)
            {
                minX = point.X;
            }

            if (point.Y < minY)
            {
                minY = point.Y;
            }

            if (point.X > maxX)
            {
                maxX = point.X;
            }

            if (point.Y > maxY)
            {
                maxY = point.Y;
            }
        }

        return RectangleF.FromLTRB(minX, minY, maxX, maxY);
    }
}
