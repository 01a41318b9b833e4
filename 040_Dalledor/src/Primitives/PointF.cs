using System.Runtime.InteropServices;

namespace Dalledor.Primitives;

/// <summary>
/// Represents an ordered pair of floating-point x- and y-coordinates that defines a point in a two-dimensional plane.
/// </summary>
/// <param name="X">The x-coordinate of this <see cref="PointF"/>.</param>
/// <param name="Y">The y-coordinate of this <see cref="PointF"/>.</param>
[StructLayout(LayoutKind.Sequential)]
public readonly record struct PointF(float X, float Y)
{
    /// <summary>
    /// Gets the default <see cref="PointF"/> value.
    /// </summary>
    public static readonly PointF Empty;

    /// <summary>
    /// Translates a <see cref="PointF"/> by a given <see cref="SizeF"/>.
    /// </summary>
    /// <param name="point">The <see cref="PointF"/> to translate.</param>
    /// <param name="size">The <see cref="SizeF"/> whose width and height are added to the coordinates.</param>
    /// <returns>The translated <see cref="PointF"/>.</returns>
    public static PointF operator +(PointF point, SizeF size) {
        return new(point.X + size.Width, point.Y + size.Height);
    }

    /// <summary>
    /// Implicitly converts <see cref="Point"/> structure to a <see cref="PointF"/> structure.
    /// </summary>
    /// <param name="point">The structure to convert.</param>
    /// <returns>A <see cref="PointF"/> that represents the converted <see cref="Point"/>.</returns>
    public static implicit operator PointF(Point point) {
        // Int to float loses precision above 2^24, as in the SizeF conversion.
        return new(point.X, point.Y);
    }
}
