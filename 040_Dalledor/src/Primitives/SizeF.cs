using System.Runtime.InteropServices;

namespace Dalledor.Primitives;

/// <summary>
/// Represents the size of a rectangular region with a width and a height.
/// </summary>
/// <param name="Width">The width.</param>
/// <param name="Height">The height.</param>
[StructLayout(LayoutKind.Sequential)]
public readonly record struct SizeF(float Width, float Height)
{
    /// <summary>
    /// Gets the default <see cref="SizeF"/> value.
    /// </summary>
    public static readonly SizeF Empty;

    /// <summary>
    /// Initializes a new instance of the <see cref="SizeF"/> structure from a <see cref="Point"/>.
    /// </summary>
    /// <param name="point">The point used.</param>
    public SizeF(Point point) : this(point.X, point.Y) { }

    /// <summary>
    /// Initializes a new instance of the <see cref="SizeF"/> structure from a <see cref="PointF"/>.
    /// </summary>
    /// <param name="point">The point used.</param>
    public SizeF(PointF point) : this(point.X, point.Y) { }

    /// <summary>
    /// Gets a value indicating whether this <see cref="SizeF"/> is empty.
    /// </summary>
    public bool IsEmpty {
        // Exact float equality is used, so a size of 1e-30 by 0 is not empty.
        get => Width == 0 && Height == 0;
    }

    public static SizeF operator +(SizeF left, SizeF right) {
        return new(left.Width + right.Width, left.Height + right.Height);
    }

    public static SizeF operator -(SizeF left, SizeF right) {
        return new(left.Width - right.Width, left.Height - right.Height);
    }

    public static SizeF operator -(SizeF size) {
        return new(-size.Width, -size.Height);
    }

    public static SizeF operator *(SizeF left, float right) {
        // Scaling by a negative factor gives negative dimensions, which IsEmpty and the other
        // checks do not reject.
        return new(left.Width * right, left.Height * right);
    }

    public static SizeF operator *(float left, SizeF right) {
        return new(left * right.Width, left * right.Height);
    }

    /// <summary>
    /// Implicitly converts <see cref="Size"/> structure to a <see cref="SizeF"/> structure.
    /// </summary>
    /// <param name="size">The structure to convert.</param>
    /// <returns>A <see cref="SizeF"/> that represents the converted <see cref="Size"/>.</returns>
    public static implicit operator SizeF(Size size) {
        // Int to float is implicit but loses precision above 2^24; 16777217 becomes 16777216.
        return new(size.Width, size.Height);
    }

    /// <summary>
    /// Translates this <see cref="SizeF"/> by the specified amount.
    /// </summary>
    /// <param name="dx">The amount to offset the width.</param>
    /// <param name="dy">The amount to offset the height.</param>
    /// <returns>The translated <see cref="SizeF"/>.</returns>
    public SizeF Offset(float dx, float dy) {
        // Width and height change here; no position is involved.
        return new(Width + dx, Height + dy);
    }
}
