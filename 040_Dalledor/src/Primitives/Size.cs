using System;
using System.Runtime.InteropServices;

namespace Dalledor.Primitives;

using Math = System.Math;

/// <summary>
/// Represents the width and height of a rectangular region.
/// </summary>
[StructLayout(LayoutKind.Sequential)]
public readonly record struct Size(int Width, int Height)
{
    /// <summary>
    /// Gets the default <see cref="Size"/> value.
    /// </summary>
    public static readonly Size Empty;

    /// <summary>
    /// Initializes a new instance of the <see cref="Size"/> structure from a <see cref="Point"/>.
    /// </summary>
    /// <param name="point">The point used.</param>
    public Size(Point point) : this(point.X, point.Y) { }

    /// <summary>
    /// Rounds the specified <see cref="SizeF"/> value to the value of the next higher integer.
    /// </summary>
    /// <param name="size">The <see cref="SizeF"/> value to round.</param>
    /// <returns>The value with the fractional component of value removed.</returns>
    public static Size Ceiling(SizeF size) {
        // The cast truncates toward zero after rounding up, so 2.1 becomes 3 and -2.1 becomes -2;
        // values outside the Int32 range do not map to a fixed number.
        return new((int)System.Math.Ceiling(size.Width), (int)System.Math.Ceiling(size.Height));
    }

    /// <summary>
    /// Rounds the specified <see cref="SizeD"/> value to the value of the next higher integer.
    /// </summary>
    /// <param name="size">The <see cref="SizeD"/> value to round.</param>
    /// <returns>The value with the fractional component of value removed.</returns>
    public static Size Ceiling(SizeD size) {
        // This follows the same rounding rule as the SizeF overload but works in double precision.
        return new((int)Math.Ceiling(size.Width), (int)Math.Ceiling(size.Height));
    }

    public static Size Truncate(SizeF size) {
        // The cast drops the fraction toward zero: 2.9 becomes 2 and -2.9 becomes -2.
        return new((int)size.Width, (int)size.Height);
    }

    public static Size Truncate(SizeD size) {
        return new((int)size.Width, (int)size.Height);
    }

    public static Size Round(SizeF size) {
        // The float is widened to double before rounding; Math.Round rounds halves to even, so 2.5
        // becomes 2 and 3.5 becomes 4.
        return new((int)Math.Round(size.Width), (int)Math.Round(size.Height));
    }

    public static Size Round(SizeD size) {
        // Halves round to even here too, the same as the SizeF overload.
        return new((int)Math.Round(size.Width), (int)Math.Round(size.Height));
    }

    /// <summary>
    /// Gets a value indicating whether this <see cref="Size"/> is empty.
    /// </summary>
    public bool IsEmpty {
        get => Width == 0 && Height == 0;
    }

    public static Size operator +(Size left, Size right) {
        // Integer arithmetic is unchecked by default, so sums past Int32.MaxValue wrap around
        // rather than throw.
        return new(left.Width + right.Width, left.Height + right.Height);
    }

    public static Size operator -(Size left, Size right) {
        return new(left.Width - right.Width, left.Height - right.Height);
    }

    public static Size operator *(Size left, int right) {
        // Products can overflow and wrap in the same way as addition.
        return new(left.Width * right, left.Height * right);
    }

    public static Size operator *(int left, Size right) {
        return new(left * right.Width, left * right.Height);
    }

    /// <summary>
    /// Overrides the unary minus operator for the <see cref="Size"/> structure.
    /// </summary>
    /// <param name="size">The <see cref="Size"/> this operator is overriding.</param>
    /// <returns>The reference to negative current <see cref="Size"/>.</returns>
    public static Size operator -(Size size) {
        return new(-size.Width, -size.Height);
    }

    /// <summary>
    /// Translates this <see cref="Size"/> by the specified amount.
    /// </summary>
    /// <param name="dx">The amount to offset the width.</param>
    /// <param name="dy">The amount to offset the height.</param>
    /// <returns>The translated <see cref="Size"/>.</returns>
    public Size Offset(int dx, int dy) {
        // This changes the width and height, not a position; the name is kept to match the
        // rectangle types.
        return new(Width + dx, Height + dy);
    }
}
