namespace Dalledor.Primitives;

using Double = System.Double;

/// <summary>
/// Represents an ordered pair of double-precision x- and y-coordinates that defines a point in a two-dimensional plane.
/// </summary>
/// <param name="X">The x-coordinate of this <see cref="PointD"/>.</param>
/// <param name="Y">The y-coordinate of this <see cref="PointD"/>.</param>
public readonly record struct PointD(Double X, Double Y)
{
    /// <summary> Gets the default <see cref="PointD"/> value. </summary>
    public static readonly PointD Empty;

    /// <summary>
    /// Gets a value indicating whether this <see cref="PointD"/> is empty.
    /// </summary>
    public bool IsEmpty {
        get => X == 0 && Y == 0;
    }

    /// <summary>
    /// Translates a <see cref="PointD"/> by a given <see cref="SizeD"/>.
    /// </summary>
    /// <param name="point">The <see cref="PointD"/> to translate.</param>
    /// <param name="size">The <see cref="SizeD"/> whose width and height are added to the coordinates.</param>
    /// <returns>The translated <see cref="PointD"/>.</returns>
    public static PointD operator +(PointD point, SizeD size) {
        return new(point.X + size.Width, point.Y + size.Height);
    }
}
