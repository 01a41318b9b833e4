namespace Dalledor.Primitives;

using Float = System.Single;
using Double = System.Double;

/// <summary>Represents the size of a rectangular region with a width and a height.</summary>
/// <param name="Width">The horizontal length of the <see cref="SizeD"/>.</param>
/// <param name="Height">The vertical length of the <see cref="SizeD"/>.</param>
public readonly record struct SizeD(Double Width, Double Height)
{
    /// <summary> Gets the default <see cref="SizeD"/> value. </summary>
    public static readonly SizeD Empty;

    /// <summary>Gets or sets the horizontal length of this <see cref="SizeD"/> structure.</summary>
    public Double Width { get; init; } = Width;

    /// <summary>Gets or sets a vertical length of this <see cref="SizeD"/> structure.</summary>
    public Double Height { get; init; } = Height;

    /// <summary>
    /// Initializes a new instance of the <see cref="SizeD"/> struct from a <see cref="Point"/> structure.
    /// </summary>
    /// <remarks>
    /// The new <see cref="SizeD"/> object has <see cref="Width"/> equal to <paramref name="point"/>.<see cref="Point.X"/>
    /// and <see cref="Height"/> equal to <paramref name="point"/>.<see cref="Point.Y"/>.
    /// </remarks>
    /// <param name="point">The point structure to initialize from.</param>
    public SizeD(Point point) : this(point.X, point.Y) { }

    /// <summary>
    /// Initializes a new instance of the <see cref="SizeD"/> struct from a <see cref="PointF"/> structure.
    /// </summary>
    /// <remarks>
    /// The new <see cref="SizeD"/> object has <see cref="Width"/> equal to <paramref name="point"/>.<see cref="PointF.X"/>
    /// and <see cref="Height"/> equal to <paramref name="point"/>.<see cref="PointF.Y"/>.
    /// </remarks>
    /// <param name="point">The point structure to initialize from.</param>
    public SizeD(PointF point) : this(point.X, point.Y) { }

    /// <summary>
    /// Initializes a new instance of the <see cref="SizeD"/> struct from a <see cref="PointD"/> structure.
    /// </summary>
    /// <remarks>
    /// The new <see cref="SizeD"/> object has <see cref="Width"/> equal to <paramref name="point"/>.<see cref="PointD.X"/>
    /// and <see cref="Height"/> equal to <paramref name="point"/>.<see cref="PointD.Y"/>.
    /// </remarks>
    /// <param name="point">The point structure to initialize from.</param>
    public SizeD(PointD point) : this(point.X, point.Y) { }

    /// <summary>Gets a value indicating whether this <see cref="SizeD"/> is empty.</summary>
    public bool IsEmpty {
        // Exact double equality is used; NaN in either field makes this false.
        get => Width == 0 && Height == 0;
    }

    /// <summary>
    /// Overrides the addition operator for the <see cref="SizeD"/> structure.
    /// </summary>
    /// <param name="left">The first <see cref="SizeD"/> to add.</param>
    /// <param name="right">The second <see cref="SizeD"/> to add.</param>
    /// <returns>A <see cref="SizeD"/> that is the result of the addition.</returns>
    public static SizeD operator +(SizeD left, SizeD right) {
        // The primary constructor's parameters feed the init properties declared above, so
        // positional construction sets Width and Height.
        return new(left.Width + right.Width, left.Height + right.Height);
    }

    /// <summary>
    /// Overrides the subtraction operator for the <see cref="SizeD"/> structure.
    /// </summary>
    /// <param name="left">The <see cref="SizeD"/> to the left of the subtraction operator.</param>
    /// <param name="right">The <see cref="SizeD"/> to the right of the subtraction operator.</param>
    /// <returns>A <see cref="SizeD"/> that is the result op subtraction operation.</returns>
    public static SizeD operator -(SizeD left, SizeD right) {
        return new(left.Width - right.Width, left.Height - right.Height);
    }

    /// <summary>
    /// Overrides the multiplication operator for the <see cref="SizeD"/> structure.
    /// </summary>
    /// <param name="left">The <see cref="SizeD"/> to the left of the multiplication operator.</param>
    /// <param name="right">The <see cref="SizeD"/> to the right of the multiplication operator.</param>
    /// <returns>A <see cref="SizeD"/> that is the result op multiplication operation.</returns>
    public static SizeD operator *(SizeD left, Double right) {
        // A scalar of 0 gives an empty size, and a negative scalar gives negative dimensions.
        return new(left.Width * right, left.Height * right);
    }

    /// <summary>
    /// Overrides the multiplication operator for the <see cref="SizeD"/> structure.
    /// </summary>
    /// <param name="left">The scalar value to the left of the multiplication operator.</param>
    /// <param name="right">The <see cref="SizeD"/> to the right of the multiplication operator.</param>
    /// <returns>A <see cref="SizeD"/> that is the result op multiplication operation.</returns>
    public static SizeD operator *(Double left, SizeD right) {
        return new(left * right.Width, left * right.Height);
    }

    /// <summary>Overrides the unary minus operator for the <see cref="SizeD"/> structure.</summary>
    /// <param name="size">The <see cref="SizeD"/> to negate.</param>
    /// <returns>The reference to negative current <see cref="SizeD"/>.</returns>
    public static SizeD operator -(SizeD size) {
        return new(-size.Width, -size.Height);
    }

    /// <summary>
    /// Implicitly converts <see cref="Size"/> structure to a <see cref="SizeD"/> structure.
    /// </summary>
    /// <param name="size">The structure to convert.</param>
    /// <returns>A <see cref="SizeD"/> that represents the converted <see cref="Size"/>.</returns>
    public static implicit operator SizeD(Size size) {
        // Int to double is exact for every Int32, so no precision is lost here.
        return new(size.Width, size.Height);
    }

    /// <summary>
    /// Implicitly converts <see cref="SizeF"/> structure to a <see cref="SizeD"/> structure.
    /// </summary>
    /// <param name="size">The structure to convert.</param>
    /// <returns>A <see cref="SizeD"/> that represents the converted <see cref="SizeF"/>.</returns>
    public static implicit operator SizeD(SizeF size) {
        // Float to double is exact, but a float that already holds a rounded value such as 0.1f
        // keeps that rounding once widened.
        return new(size.Width, size.Height);
    }

    /// <summary>
    /// Translates this <see cref="SizeD"/> by the specified amount.
    /// </summary>
    /// <param name="dx">The amount to offset the width.</param>
    /// <param name="dy">The amount to offset the height.</param>
    /// <returns>The translated <see cref="SizeD"/>.</returns>
    public SizeD Offset(Float dx, Float dy) {
        // The float arguments are widened to double before adding, so a float step such as 0.1f
        // adds its float-rounded value.
        return new(Width + dx, Height + dy);
    }

    /// <summary>
    /// Translates this <see cref="SizeD"/> by the specified amount.
    /// </summary>
    /// <param name="dx">The amount to offset the width.</param>
    /// <param name="dy">The amount to offset the height.</param>
    /// <returns>The translated <see cref="SizeD"/>.</returns>
    public SizeD Offset(Double dx, Double dy) {
        // This changes the width and height, not a position.
        return new(Width + dx, Height + dy);
    }
}
