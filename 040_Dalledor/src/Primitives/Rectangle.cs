using System.Runtime.InteropServices;

namespace Dalledor.Primitives;

using Math = System.Math;

/// <summary>
/// Represents an integer rectangle, defined by its upper-left corner position, width, and height.
/// </summary>
/// <param name="X">The x-coordinate of the upper-left corner.</param>
/// <param name="Y">The y-coordinate of the upper-left corner.</param>
/// <param name="Width">The width.</param>
/// <param name="Height">The height.</param>
[StructLayout(LayoutKind.Sequential)]
public readonly record struct Rectangle(int X, int Y, int Width, int Height)
{
    /// <summary>
    /// Gets the default <see cref="Rectangle"/> value.
    /// </summary>
    public static readonly Rectangle Empty;

    /// <summary>
    /// Creates a new instance of the <see cref="Rectangle"/> structure from the specified coordinates of its
    /// left, top, right, and bottom sides.
    /// </summary>
    /// <param name="left">The X-coordinate of the upper-left corner of this <see cref="Rectangle"/>.</param>
    /// <param name="top">The Y-coordinate of the upper-left corner of this <see cref="Rectangle"/>.</param>
    /// <param name="right">The X-coordinate of the lower-right corner of this <see cref="Rectangle"/>.</param>
    /// <param name="bottom">The Y-coordinate of the lower-right corner of this <see cref="Rectangle"/>.</param>
    /// <returns>The new <see cref="Rectangle"/> that this method creates.</returns>
    public static Rectangle FromLTRB(int left, int top, int right, int bottom) {
        // As in RectangleF.FromLTRB, the sides are not swapped: a right smaller than left gives a
        // negative width.
        return new(left, top, right - left, bottom - top);
    }

    /// <summary>
    /// Creates a <see cref="Rectangle"/> structure that represents the intersection of two rectangles.
    /// If there is no intersection, <see cref="Empty"/> is returned.
    /// </summary>
    /// <param name="a">The first rectangle to intersect.</param>
    /// <param name="b">The second rectangle to intersect.</param>
    /// <returns>A <see cref="Rectangle"/> that represents the intersection of a and b, or <see cref="Empty"/>.</returns>
    public static Rectangle Intersect(Rectangle a, Rectangle b) {
        var x = Math.Max(a.X, b.X);
        var right = Math.Min(a.Right, b.Right);
        var y = Math.Max(a.Y, b.Y);
        var bottom = Math.Min(a.Bottom, b.Bottom);

        // Rectangles that only touch along an edge do not intersect and give Empty, the same rule
        // as RectangleF.Intersect.
        return (right > x && bottom > y) ? new(x, y, right - x, bottom - y) : Empty;
    }

    /// <summary>
    /// Creates a <see cref="Rectangle"/> structure that contains the union of two <see cref="Rectangle"/> structures.
    /// </summary>
    /// <param name="a">The first rectangle to unite.</param>
    /// <param name="b">The second rectangle to unite.</param>
    /// <returns>A <see cref="Rectangle"/> structure that bounds the union of the two <see cref="Rectangle"/> structures.</returns>
    public static Rectangle Union(Rectangle a, Rectangle b) {
        // The bounding box of both, gaps included; an Empty input still pulls the box to the origin.
        var x = Math.Min(a.X, b.X);
        var right = Math.Max(a.Right, b.Right);
        var y = Math.Min(a.Y, b.Y);
        var bottom = Math.Max(a.Bottom, b.Bottom);
        return new(x, y, right - x, bottom - y);
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="Rectangle"/> structure with the specified location and size.
    /// </summary>
    /// <param name="location">The location of the top left corner of the rectangle.</param>
    /// <param name="size">The width and height of the rectangle.</param>
    public Rectangle(Point location, Size size) : this(location.X, location.Y, size.Width, size.Height) { }

    /// <summary>
    /// Gets the coordinates of the upper-left corner of this <see cref="Rectangle"/>.
    /// </summary>
    public Point Location {
        get => new(X, Y);
    }

    /// <summary>
    /// Gets the size of this <see cref="Rectangle"/>.
    /// </summary>
    public Size Size {
        get => new(Width, Height);
    }

    /// <summary>
    /// Gets the x-coordinate of the left edge of this <see cref="Rectangle"/>.
    /// </summary>
    public int Left {
        get => X;
    }

    /// <summary>
    /// Gets the y-coordinate of the top edge of this <see cref="Rectangle"/>.
    /// </summary>
    public int Top {
        get => Y;
    }

    /// <summary>
    /// Gets the x-coordinate of the right edge of this <see cref="Rectangle"/> (exclusive).
    /// </summary>
    public int Right {
        get => X + Width;
    }

    /// <summary>
    /// Gets the y-coordinate of the bottom edge of this <see cref="Rectangle"/> (exclusive).
    /// </summary>
    public int Bottom {
        get => Y + Height;
    }

    /// <summary>
    /// Gets a value indicating whether this <see cref="Rectangle"/> is empty.
    /// </summary>
    public bool IsEmpty {
        // Only the all-zero value counts as empty, as in RectangleF.
        get => X == 0 && Y == 0 && Width == 0 && Height == 0;
    }

    /// <summary>
    /// Implicitly converts a GDI+ <see cref="System.Drawing.Rectangle"/> to a <see cref="Rectangle"/>.
    /// </summary>
    /// <remarks>
    /// Imaging and IPL callers that work with GDI+ rectangles pass them straight to methods taking
    /// a <see cref="Rectangle"/>. The opposite direction is explicit, through
    /// <c>Dalledor.GdiPlus.PrimitivesExtensions.ToGDI</c>.
    /// </remarks>
    /// <param name="rectangle">The structure to convert.</param>
    /// <returns>A <see cref="Rectangle"/> with the same position and size.</returns>
    public static implicit operator Rectangle(System.Drawing.Rectangle rectangle) {
        return new(rectangle.X, rectangle.Y, rectangle.Width, rectangle.Height);
    }
}
