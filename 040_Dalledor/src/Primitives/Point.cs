using System.Runtime.InteropServices;

namespace Dalledor.Primitives;

/// <summary>
/// Represents an ordered pair of integer x- and y-coordinates that defines a point in a two-dimensional plane.
/// </summary>
/// <param name="X">The x-coordinate of this <see cref="Point"/>.</param>
/// <param name="Y">The y-coordinate of this <see cref="Point"/>.</param>
[StructLayout(LayoutKind.Sequential)]
public readonly record struct Point(int X, int Y)
{
    /// <summary>
    /// Gets the default <see cref="Point"/> value.
    /// </summary>
    public static readonly Point Empty;

    /// <summary>
    /// Translates a <see cref="Point"/> by a given <see cref="Size"/>.
    /// </summary>
    /// <param name="point">The <see cref="Point"/> to translate.</param>
    /// <param name="size">The <see cref="Size"/> whose width and height are added to the coordinates.</param>
    /// <returns>The translated <see cref="Point"/>.</returns>
    public static Point operator +(Point point, Size size) {
        return new(point.X + size.Width, point.Y + size.Height);
    }
}
