using System;
using System.Runtime.InteropServices;

namespace Dalledor.Primitives;

using Math = System.Math;

/// <summary>
/// Represents a floating-point rectangle, defined by its upper-left corner position, width, and height.
/// </summary>
[StructLayout(LayoutKind.Sequential)]
public readonly record struct RectangleF(float X, float Y, float Width, float Height)
{
    /// <summary>
    /// Gets the default <see cref="RectangleF"/> value.
    /// </summary>
    public static readonly RectangleF Empty;

    /// <summary>
    /// Creates a new instance of the <see cref="RectangleF"/> class from the specified coordinates of its
    /// left, top, right, and bottom sides.
    /// </summary>
    /// <param name="left">The X-coordinate of the upper-left corner of this <see cref="RectangleF"/>.</param>
    /// <param name="top">The Y-coordinate of the upper-left corner of this <see cref="RectangleF"/>.</param>
    /// <param name="right">The X-coordinate of the lower-right corner of this <see cref="RectangleF"/>.</param>
    /// <param name="bottom">The Y-coordinate of the lower-right corner of this <see cref="RectangleF"/>.</param>
    /// <returns>The new <see cref="RectangleF"/> that this method creates.</returns>
    public static RectangleF FromLTRB(float left, float top, float right, float bottom) {
        // Width and height are plain differences, so a right or bottom smaller than left or top
        // gives a negative size rather than being swapped; FromLTRB(10, 20, 4, 25) yields width
        // -6, height 5.
        return new(left, top, right - left, bottom - top);
    }

    /// <summary>
    /// Creates a <see cref="RectangleF"/> structure that represents the intersection between this
    /// <see cref="RectangleF"/> and rect. If there is no intersection, an <see cref="IsEmpty"/> is returned.
    /// </summary>
    /// <param name="a">The first rectangle to intersect.</param>
    /// <param name="b">The second rectangle to intersect.</param>
    /// <returns>A <see cref="RectangleF"/> structure that represents the intersection between a and b. If there is
    ///     no intersection, an <see cref="IsEmpty"/> is returned.
    /// </returns>
    public static RectangleF Intersect(RectangleF a, RectangleF b) {
        // The overlap spans from the larger left edge to the smaller right edge; for X ranges
        // 0..10 and 4..12 that is 4..10, width 6.
        var x = Math.Max(a.X, b.X);
        var right = Math.Min(a.Right, b.Right);

        // The test is strict, so rectangles that only touch along an edge (right == x) count as
        // not intersecting and give Empty.
        if(right > x)
        {
            // The vertical span is only computed once the horizontal one is known to be positive,
            // so a horizontal miss skips it.
            var y = Math.Max(a.Y, b.Y);
            var bottom = Math.Min(a.Bottom, b.Bottom);

            if(bottom > y) {
                return new(x, y, right - x, bottom - y);
            }
        }

        // Empty is the all-zero default value, so a real zero-area result at the origin cannot be
        // told apart from "no intersection".
        return Empty;
    }

    /// <summary>
    /// Creates a <see cref="RectangleF"/> structure that represents the intersection between this
    /// <see cref="RectangleF"/> and rect. If there is no intersection, an <see cref="IsEmpty"/> is returned.
    /// </summary>
    /// <param name="rectangles">The rectangles to intersect.</param>
    /// <returns>A <see cref="RectangleF"/> structure that represents the intersection between a and b. If there is
    /// no intersection, an <see cref="IsEmpty"/> is returned.
    /// </returns>
    public static RectangleF Intersect(params RectangleF[] rectangles) {
        // A null array is rejected here; an empty array is allowed and gives Empty.
        Verify.Argument.IsNotNull(rectangles);

        switch(rectangles.Length) {
            case 0: return Empty;
            // A single rectangle is returned unchanged, even with negative width or height, since
            // no overlap test runs for it.
            case 1: return rectangles[0];
        }

        // The first rectangle seeds the running edges, so the loop starts at index 1 and narrows
        // them: left and top only grow, right and bottom only shrink.
        float x = rectangles[0].X,
              y = rectangles[0].Y,
              r = rectangles[0].Right,
              b = rectangles[0].Bottom;

        for(var i = 1; i < rectangles.Length; i++) {
            float t;

            t = rectangles[i].X;

            if(t > x) {
                x = t;
            }

            t = rectangles[i].Y;

            if(t > y) {
                y = t;
            }

            t = rectangles[i].Right;

            if(t < r) {
                r = t;
            }

            t = rectangles[i].Bottom;

            if(t < b) {
                b = t;
            }
        }
        
        // As in the two-argument form, a zero or negative span on either axis gives Empty, so
        // touching edges do not count as an overlap.
        return (r > x && b > y) ? new(x, y, r - x, b - y) : Empty;
    }

    /// <summary>
    /// Creates a <see cref="RectangleF"/> structure that contains the union of two <see cref="RectangleF"/> structures.
    /// </summary>
    /// <param name="a">The first rectangle to unite.</param>
    /// <param name="b">The second rectangle to unite.</param>
    /// <returns>A <see cref="RectangleF"/> structure that bounds the union of the two <see cref="RectangleF"/> structures.</returns>
    public static RectangleF Union(RectangleF a, RectangleF b) {
        // The union is the bounding box of both inputs and also covers any gap between them; an
        // Empty input (0,0,0,0) still pulls the box out to the origin.
        var x = Math.Min(a.X, b.X);
        var right = Math.Max(a.Right, b.Right);
        var y = Math.Min(a.Y, b.Y);
        var bottom = Math.Max(a.Bottom, b.Bottom);
        return new(x, y, right - x, bottom - y);
    }

    /// <summary>
    /// Creates a <see cref="RectangleF"/> structure that contains the union of two <see cref="RectangleF"/> structures.
    /// </summary>
    /// <param name="rectangles">The rectangles to unite.</param>
    /// <returns>A <see cref="RectangleF"/> structure that bounds the union of multiple <see cref="RectangleF"/> structures.</returns>
    public static RectangleF Union(params RectangleF[] rectangles) {
        // A null array is rejected; an empty array gives Empty and a single rectangle is returned
        // unchanged.
        Verify.Argument.IsNotNull(rectangles);

        switch(rectangles.Length)
        {
            case 0: return Empty;
            case 1: return rectangles[0];
        }

        float x = rectangles[0].X,
              y = rectangles[0].Y,
              r = rectangles[0].Right,
              b = rectangles[0].Bottom;

        // The loop starts at index 0, so the seed rectangle is compared with itself once; this
        // leaves the result unchanged because its own edges are neither smaller nor larger.
        for(var i = 0; i < rectangles.Length; i++)
        {
            float t;

            t = rectangles[i].X;

            if(t < x) {
                x = t;
            }

            t = rectangles[i].Y;

            if(t < y) {
                y = t;
            }

            t = rectangles[i].Right;

            if(t > r) {
                r = t;
            }

            t = rectangles[i].Bottom;

            if (t > b) {
                b = t;
            }
        }

        // With no overlap test, the result always spans every input; e.g. (0,0,2,2) and (5,5,1,1)
        // give (0,0,6,6).
        return new(x, y, r - x, b - y);
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="RectangleF"/> structure with the specified location and size.
    /// </summary>
    /// <param name="location">The location of the top left corner of the rectangle.</param>
    /// <param name="size">The width and height of the rectangle.</param>
    public RectangleF(Point location, Size size) : this(location.X, location.Y, size.Width, size.Height) { }

    /// <summary>
    /// Initializes a new instance of the <see cref="RectangleF"/> structure with the specified location and size.
    /// </summary>
    /// <param name="location">The location of the top left corner of the rectangle.</param>
    /// <param name="size">A System.Drawing.SizeF structure that contains the width and height of the rectangle.</param>
    public RectangleF(PointF location, SizeF size) : this(location.X, location.Y, size.Width, size.Height) { }

    /// <summary>
    /// Gets the coordinates of the upper-left corner of the rectangular region represented by this
    /// <see cref="RectangleF"/> structure.
    /// </summary>
    public PointF Location {
        get => new(X, Y);
    }

    /// <summary>
    /// Gets the size of this <see cref="RectangleF"/>.
    /// </summary>
    public SizeF Size {
        get => new(Width, Height);
    }

    /// <summary>
    /// Gets the x-coordinate of the right edge of this <see cref="RectangleF"/> structure.
    /// </summary>
    public float Right {
        get => X + Width;
    }

    /// <summary>
    /// Gets the y-coordinate of the bottom edge of this <see cref="RectangleF"/> structure.
    /// </summary>
    public float Bottom {
        get => Y + Height;
    }

    /// <summary>
    /// Gets a value indicating whether this <see cref="RectangleF"/> is empty.
    /// </summary>
    public bool IsEmpty {
        // Only the all-zero value counts as empty; a rectangle with zero width at a nonzero
        // position is not empty.
        get => X == 0 && Y == 0 && Width == 0 && Height == 0;
    }

    /// <summary>
    /// Gets a value indicating whether this <see cref="RectangleF"/> has positive width and height dimensions.
    /// </summary>
    public bool HasPositiveSize {
        get => Width > 0 && Height > 0;
    }

    /// <summary>
    /// Gets a value indicating whether this <see cref="RectangleF"/> has non-negative width and height dimensions.
    /// </summary>
    public bool HasNonNegativeSize {
        get => Width >= 0 && Height >= 0;
    }

    /// <summary>
    /// Converts the specified System.Drawing.Rectangle structure to a System.Drawing.RectangleF structure.
    /// </summary>
    /// <param name="rectangle">The System.Drawing.Rectangle structure to convert.</param>
    /// <returns>The System.Drawing.RectangleF structure that is converted from the specified System.Drawing.Rectangle structure.</returns>
    public static implicit operator RectangleF(Rectangle rectangle) {
        return new(rectangle.X, rectangle.Y, rectangle.Width, rectangle.Height);
    }

    /// <summary>
    /// Adjusts the X and Y location of this rectangle by the specified amount.
    /// </summary>
    /// <param name="dx">The amount to offset the X location.</param>
    /// <param name="dy">The amount to offset the Y location.</param>
    public RectangleF Offset(float dx, float dy) {
        return new(X + dx, Y + dy, Width, Height);
    }

    /// <summary>
    /// Determines if the specified point is contained within this <see cref="RectangleF"/> structure.
    /// </summary>
    /// <returns>This method returns <see langword="true"/> if the given point is contained within this <see cref="RectangleF"/>
    /// structure; otherwise <see langword="false"/>.
    /// </returns>
    public bool Contains(float x, float y) {
        // Left and top edges are inclusive and right and bottom are exclusive, so with X 0 and
        // Width 10, x = 0 is inside and x = 10 is not.
        return X <= x && x < X + Width && Y <= y && y < Y + Height;
    }

    /// <summary>
    /// Determines if the specified point is contained within this <see cref="RectangleF"/> structure.
    /// </summary>
    /// <returns>This method returns <see langword="true"/> if the given point is contained within this <see cref="RectangleF"/>
    /// structure; otherwise <see langword="false"/>.
    /// </returns>
    public bool Contains(Point point) {
        return Contains(point.X, point.Y);
    }

    /// <summary>
    /// Determines if the specified point is contained within this <see cref="RectangleF"/> structure.
    /// </summary>
    /// <returns>This method returns <see langword="true"/> if the given point is contained within this <see cref="RectangleF"/>
    /// structure; otherwise <see langword="false"/>.
    /// </returns>
    public bool Contains(PointF point) {
        return Contains(point.X, point.Y);
    }

    /// <summary>
    /// Determines if the rectangular region represented by rect is entirely contained within this <see cref="RectangleF"/>
    /// structure.
    /// </summary>
    /// <param name="rect">The rectangle region to verify for containment.</param>
    /// <returns>This method returns <see langword="true"/> if the rectangular region represented by rect is entirely
    /// contained within this <see cref="RectangleF"/>structure; otherwise <see langword="false"/>.
    /// </returns>
    public bool Contains(Rectangle rect) {
        // Unlike the point test, both far edges are inclusive here, so a rectangle equal to this
        // one is contained.
        return X <= rect.X && rect.X + rect.Width <= X + Width && Y <= rect.Y && rect.Y + rect.Height <= Y + Height;
    }

    /// <summary>
    /// Determines if the rectangular region represented by rect is entirely contained within this <see cref="RectangleF"/>
    /// structure.
    /// </summary>
    /// <param name="rect">The rectangle region to verify for containment.</param>
    /// <returns>This method returns <see langword="true"/> if the rectangular region represented by rect is entirely
    /// contained within this <see cref="RectangleF"/>structure; otherwise <see langword="false"/>.
    /// </returns>
    public bool Contains(RectangleF rect) {
        return X <= rect.X && rect.X + rect.Width <= X + Width && Y <= rect.Y && rect.Y + rect.Height <= Y + Height;
    }
    
    /// <summary>
    /// Enlarges this <see cref="RectangleF"/> structure by inflating its width and height by the specified amount of pixels.
    /// </summary>
    /// <param name="width">The amount to inflate this <see cref="RectangleF"/>'s width.</param>
    /// <param name="height">The amount to inflate this <see cref="RectangleF"/>'s height.</param>
    /// <returns>A <see cref="RectangleF"/> structure inflated by the specified amount.</returns>
    public RectangleF Inflate(float width, float height) {
        // Each side moves out by the given amount, so the size grows by twice that; (10,10,4,4)
        // inflated by 1,2 gives (9,8,6,8).
        return new(X - width, Y - height, Width + 2 * width, Height + 2 * height);
    }

    /// <summary>
    /// Enlarges this <see cref="RectangleF"/> structure by inflating its width and height by the specified amount of pixels.
    /// </summary>
    /// <param name="size">A <see cref="Size"/> by which the width and height of this <see cref="RectangleF"/> structure is inflated.</param>
    /// <returns>A <see cref="RectangleF"/> structure inflated by the specified amount.</returns>
    public RectangleF Inflate(Size size) {
        return Inflate(size.Width, size.Height);
    }

    /// <summary>
    /// Enlarges this <see cref="RectangleF"/> structure by inflating its width and height by the specified amount of pixels.
    /// </summary>
    /// <param name="size">A <see cref="SizeF"/> by which the width and height of this <see cref="RectangleF"/> structure is inflated.</param>
    /// <returns>A <see cref="RectangleF"/> structure inflated by the specified amount.</returns>
    public RectangleF Inflate(SizeF size) {
        return Inflate(size.Width, size.Height);
    }

    /// <summary>
    /// Determines if this rectangle intersects with rect.
    /// </summary>
    /// <param name="rect">The rectangle to test.</param>
    /// <returns>This method returns <see langword="true"/> if there is any intersection, otherwise <see langword="false"/>.</returns>
    public bool IntersectsWith(Rectangle rect) {
        // Strict comparisons mean rectangles that only share an edge do not intersect, which
        // matches Intersect returning Empty for them.
        return rect.X < Right && X < rect.Right && rect.Y < Bottom && Y < rect.Bottom;
    }

    /// <summary>
    /// Determines if this rectangle intersects with rect.
    /// </summary>
    /// <param name="rect">The rectangle to test.</param>
    /// <returns>This method returns <see langword="true"/> if there is any intersection, otherwise <see langword="false"/>.</returns>
    public bool IntersectsWith(RectangleF rect) {
        return rect.X < Right && X < rect.Right && rect.Y < Bottom && Y < rect.Bottom;
    }
}
