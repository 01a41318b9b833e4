namespace Dalledor.Primitives;

using Double = System.Double;

/// <summary>
/// Represents a double-precision rectangle, defined by its upper-left corner position, width, and height.
/// </summary>
/// <param name="X">The x-coordinate of the upper-left corner.</param>
/// <param name="Y">The y-coordinate of the upper-left corner.</param>
/// <param name="Width">The width.</param>
/// <param name="Height">The height.</param>
public readonly record struct RectangleD(Double X, Double Y, Double Width, Double Height)
{
    /// <summary> Gets the default <see cref="RectangleD"/> value. </summary>
    public static readonly RectangleD Empty;

    /// <summary>
    /// Creates a new instance of the <see cref="RectangleD"/> structure from the specified coordinates of its
    /// left, top, right, and bottom sides.
    /// </summary>
    /// <param name="left">The X-coordinate of the upper-left corner of this <see cref="RectangleD"/>.</param>
    /// <param name="top">The Y-coordinate of the upper-left corner of this <see cref="RectangleD"/>.</param>
    /// <param name="right">The X-coordinate of the lower-right corner of this <see cref="RectangleD"/>.</param>
    /// <param name="bottom">The Y-coordinate of the lower-right corner of this <see cref="RectangleD"/>.</param>
    /// <returns>The new <see cref="RectangleD"/> that this method creates.</returns>
    public static RectangleD FromLTRB(Double left, Double top, Double right, Double bottom) {
        // Sides are not swapped, so a right smaller than left gives a negative width.
        return new(left, top, right - left, bottom - top);
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="RectangleD"/> structure with the specified location and size.
    /// </summary>
    /// <param name="location">The location of the top left corner of the rectangle.</param>
    /// <param name="size">The width and height of the rectangle.</param>
    public RectangleD(PointD location, SizeD size) : this(location.X, location.Y, size.Width, size.Height) { }

    /// <summary>
    /// Gets the coordinates of the upper-left corner of this <see cref="RectangleD"/>.
    /// </summary>
    public PointD Location {
        get => new(X, Y);
    }

    /// <summary>
    /// Gets the size of this <see cref="RectangleD"/>.
    /// </summary>
    public SizeD Size {
        get => new(Width, Height);
    }

    /// <summary>
    /// Gets the x-coordinate of the right edge of this <see cref="RectangleD"/>.
    /// </summary>
    public Double Right {
        get => X + Width;
    }

    /// <summary>
    /// Gets the y-coordinate of the bottom edge of this <see cref="RectangleD"/>.
    /// </summary>
    public Double Bottom {
        get => Y + Height;
    }

    /// <summary>
    /// Gets a value indicating whether this <see cref="RectangleD"/> is empty.
    /// </summary>
    public bool IsEmpty {
        // Only the all-zero value counts as empty.
        get => X == 0 && Y == 0 && Width == 0 && Height == 0;
    }
}
