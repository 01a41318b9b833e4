using System;
using System.Drawing;
using System.Windows.Forms;

namespace Dalledor.Layout;
using Math = System.Math;

/// <summary>
/// Utility class to simplify handling of displaying scaling in all its forms.
/// </summary>
public static class DpiUtility
{
    /// <summary>
    /// Default display scaling.
    /// </summary>
    public const int DefaultDpi = 96;

    /// <summary>
    /// Scales the specified <see langword="int"/> value to specified display scale from its original scale.
    /// </summary>
    /// <param name="value">The value to scale.</param>
    /// <param name="dpi">The desired display scale.</param>
    /// <returns>Scaled value.</returns>
    public static int Scale(this int value, int dpi)
    {
        // Rounds half away from zero by scaling the magnitude and restoring the sign afterwards.
        // At dpi 144: 3 gives (432+48)/96 = 5, and -3 gives -5, so negatives mirror positives. A
        // large value times dpi can overflow int.
        return Math.Sign(value) * ((dpi * Math.Abs(value)) + (DefaultDpi / 2)) / DefaultDpi;
    }

    /// <summary>
    /// Scales the specified <see langword="int"/> value to specified display scale from its original scale.
    /// </summary>
    /// <param name="value">The value to scale.</param>
    /// <param name="dpi">The desired display scale.</param>
    /// <returns>Scaled value.</returns>
    public static int Scale(int value, int valueDpi, int dpi)
    {
        // Same rounding, from valueDpi rather than 96. valueDpi must not be zero, or this divides
        // by zero. Scaling 10 from 120 to 96 gives (960+60)/120 = 8.
        return Math.Sign(value) * ((dpi * Math.Abs(value)) + (valueDpi / 2)) / valueDpi;
    }

    /// <summary>
    /// Scales the specified <see langword="float"/> value to specified display scale from its original scale.
    /// </summary>
    /// <param name="value">The value to scale.</param>
    /// <param name="dpi">The desired display scale.</param>
    /// <returns>Scaled value.</returns>
    public static float Scale(float value, int dpi)
    {
        // Floating-point overloads do not round. At dpi 120, 3 gives 3.75.
        return dpi * value / DefaultDpi;
    }

    /// <summary>
    /// Scales the specified <see langword="float"/> value to specified display scale from its original scale.
    /// </summary>
    /// <param name="value">The value to scale.</param>
    /// <param name="dpi">The desired display scale.</param>
    /// <returns>Scaled value.</returns>
    public static float Scale(float value, int valueDpi, int dpi)
    {
        // Dividing by a zero valueDpi gives infinity or NaN here, where the int overload throws.
        return dpi * value / valueDpi;
    }

    /// <summary>
    /// Scales the specified <see langword="double"/> value to specified display scale from its original scale.
    /// </summary>
    /// <param name="value">The value to scale.</param>
    /// <param name="dpi">The desired display scale.</param>
    /// <returns>Scaled value.</returns>
    public static double Scale(double value, int dpi)
    {
        return dpi * value / DefaultDpi;
    }

    /// <summary>
    /// Scales the specified <see langword="double"/> value to specified display scale from its original scale.
    /// </summary>
    /// <param name="value">The value to scale.</param>
    /// <param name="dpi">The desired display scale.</param>
    /// <returns>Scaled value.</returns>
    public static double Scale(double value, int valueDpi, int dpi)
    {
        return dpi * value / valueDpi;
    }

    /// <summary>
    /// Scales the specified value to specified display scale from its original scale.
    /// </summary>
    /// <param name="value">The value to scale.</param>
    /// <param name="dpi">The desired display scale.</param>
    /// <returns>Scaled value.</returns>
    public static Size Scale(Size value, int dpi)
    {
        // Each component is rounded on its own, so scaling a size and then a point built from it
        // match component by component.
        return new Size(Scale(value.Width, dpi), Scale(value.Height, dpi));
    }

    /// <summary>
    /// Scales the specified value to specified display scale from its original scale.
    /// </summary>
    /// <param name="value">The value to scale.</param>
    /// <param name="dpi">The desired display scale.</param>
    /// <returns>Scaled value.</returns>
    public static Size Scale(Size value, int valueDpi, int dpi)
    {
        return new Size(Scale(value.Width, valueDpi, dpi), Scale(value.Height, valueDpi, dpi));
    }

    /// <summary>
    /// Scales the specified value to specified display scale from its original scale.
    /// </summary>
    /// <param name="value">The value to scale.</param>
    /// <param name="dpi">The desired display scale.</param>
    /// <returns>Scaled value.</returns>
    public static SizeF Scale(SizeF value, int dpi)
    {
        return new SizeF(Scale(value.Width, dpi), Scale(value.Height, dpi));
    }

    /// <summary>
    /// Scales the specified value to specified display scale from its original scale.
    /// </summary>
    /// <param name="value">The value to scale.</param>
    /// <param name="dpi">The desired display scale.</param>
    /// <returns>Scaled value.</returns>
    public static SizeF Scale(SizeF value, int valueDpi, int dpi)
    {
        return new SizeF(Scale(value.Width, valueDpi, dpi), Scale(value.Height, valueDpi, dpi));
    }

    /// <summary>
    /// Scales the specified value to specified display scale from its original scale.
    /// </summary>
    /// <param name="value">The value to scale.</param>
    /// <param name="dpi">The desired display scale.</param>
    /// <returns>Scaled value.</returns>
    public static Primitives.Size Scale(Primitives.Size value, int dpi)
    {
        return new Primitives.Size(Scale(value.Width, dpi), Scale(value.Height, dpi));
    }

    /// <summary>
    /// Scales the specified value to specified display scale from its original scale.
    /// </summary>
    /// <param name="value">The value to scale.</param>
    /// <param name="dpi">The desired display scale.</param>
    /// <returns>Scaled value.</returns>
    public static Primitives.Size Scale(Primitives.Size value, int valueDpi, int dpi)
    {
        return new Primitives.Size(Scale(value.Width, valueDpi, dpi), Scale(value.Height, valueDpi, dpi));
    }

    /// <summary>
    /// Scales the specified value to specified display scale from its original scale.
    /// </summary>
    /// <param name="value">The value to scale.</param>
    /// <param name="dpi">The desired display scale.</param>
    /// <returns>Scaled value.</returns>
    public static Primitives.SizeF Scale(Primitives.SizeF value, int dpi)
    {
        return new Primitives.SizeF(Scale(value.Width, dpi), Scale(value.Height, dpi));
    }

    /// <summary>
    /// Scales the specified value to specified display scale from its original scale.
    /// </summary>
    /// <param name="value">The value to scale.</param>
    /// <param name="dpi">The desired display scale.</param>
    /// <returns>Scaled value.</returns>
    public static Primitives.SizeF Scale(Primitives.SizeF value, int valueDpi, int dpi)
    {
        return new Primitives.SizeF(Scale(value.Width, valueDpi, dpi), Scale(value.Height, valueDpi, dpi));
    }

    /// <summary>
    /// Scales the specified value to specified display scale from its original scale.
    /// </summary>
    /// <param name="value">The value to scale.</param>
    /// <param name="dpi">The desired display scale.</param>
    /// <returns>Scaled value.</returns>
    public static Primitives.SizeD Scale(Primitives.SizeD value, int dpi)
    {
        return new Primitives.SizeD(Scale(value.Width, dpi), Scale(value.Height, dpi));
    }

    /// <summary>
    /// Scales the specified value to specified display scale from its original scale.
    /// </summary>
    /// <param name="value">The value to scale.</param>
    /// <param name="dpi">The desired display scale.</param>
    /// <returns>Scaled value.</returns>
    public static Primitives.SizeD Scale(Primitives.SizeD value, int valueDpi, int dpi)
    {
        return new Primitives.SizeD(Scale(value.Width, valueDpi, dpi), Scale(value.Height, valueDpi, dpi));
    }

    /// <summary>
    /// Scales the specified value to specified display scale from its original scale.
    /// </summary>
    /// <param name="value">The value to scale.</param>
    /// <param name="dpi">The desired display scale.</param>
    /// <returns>Scaled value.</returns>
    public static Point Scale(Point value, int dpi)
    {
        return new Point(Scale(value.X, dpi), Scale(value.Y, dpi));
    }

    /// <summary>
    /// Scales the specified value to specified display scale from its original scale.
    /// </summary>
    /// <param name="value">The value to scale.</param>
    /// <param name="dpi">The desired display scale.</param>
    /// <returns>Scaled value.</returns>
    public static Point Scale(Point value, int valueDpi, int dpi)
    {
        return new Point(Scale(value.X, valueDpi, dpi), Scale(value.Y, valueDpi, dpi));
    }

    /// <summary>
    /// Scales the specified value to specified display scale from its original scale.
    /// </summary>
    /// <param name="value">The value to scale.</param>
    /// <param name="dpi">The desired display scale.</param>
    /// <returns>Scaled value.</returns>
    public static PointF Scale(PointF value, int dpi)
    {
        return new PointF(Scale(value.X, dpi), Scale(value.Y, dpi));
    }

    /// <summary>
    /// Scales the specified value to specified display scale from its original scale.
    /// </summary>
    /// <param name="value">The value to scale.</param>
    /// <param name="dpi">The desired display scale.</param>
    /// <returns>Scaled value.</returns>
    public static PointF Scale(PointF value, int valueDpi, int dpi)
    {
        return new PointF(Scale(value.X, valueDpi, dpi), Scale(value.Y, valueDpi, dpi));
    }

    /// <summary>
    /// Scales the specified value to specified display scale from its original scale.
    /// </summary>
    /// <param name="value">The value to scale.</param>
    /// <param name="dpi">The desired display scale.</param>
    /// <returns>Scaled value.</returns>
    public static Primitives.Point Scale(Primitives.Point value, int dpi)
    {
        return new Primitives.Point(Scale(value.X, dpi), Scale(value.Y, dpi));
    }

    /// <summary>
    /// Scales the specified value to specified display scale from its original scale.
    /// </summary>
    /// <param name="value">The value to scale.</param>
    /// <param name="dpi">The desired display scale.</param>
    /// <returns>Scaled value.</returns>
    public static Primitives.Point Scale(Primitives.Point value, int valueDpi, int dpi)
    {
        return new Primitives.Point(Scale(value.X, valueDpi, dpi), Scale(value.Y, valueDpi, dpi));
    }

    /// <summary>
    /// Scales the specified value to specified display scale from its original scale.
    /// </summary>
    /// <param name="value">The value to scale.</param>
    /// <param name="dpi">The desired display scale.</param>
    /// <returns>Scaled value.</returns>
    public static Primitives.PointF Scale(Primitives.PointF value, int dpi)
    {
        return new Primitives.PointF(Scale(value.X, dpi), Scale(value.Y, dpi));
    }

    /// <summary>
    /// Scales the specified value to specified display scale from its original scale.
    /// </summary>
    /// <param name="value">The value to scale.</param>
    /// <param name="dpi">The desired display scale.</param>
    /// <returns>Scaled value.</returns>
    public static Primitives.PointF Scale(Primitives.PointF value, int valueDpi, int dpi)
    {
        return new Primitives.PointF(Scale(value.X, valueDpi, dpi), Scale(value.Y, valueDpi, dpi));
    }

    /// <summary>
    /// Scales the specified value to specified display scale from its original scale.
    /// </summary>
    /// <param name="value">The value to scale.</param>
    /// <param name="dpi">The desired display scale.</param>
    /// <returns>Scaled value.</returns>
    public static Primitives.PointD Scale(Primitives.PointD value, int dpi)
    {
        return new Primitives.PointD(Scale(value.X, dpi), Scale(value.Y, dpi));
    }

    /// <summary>
    /// Scales the specified value to specified display scale from its original scale.
    /// </summary>
    /// <param name="value">The value to scale.</param>
    /// <param name="dpi">The desired display scale.</param>
    /// <returns>Scaled value.</returns>
    public static Primitives.PointD Scale(Primitives.PointD value, int valueDpi, int dpi)
    {
        return new Primitives.PointD(Scale(value.X, valueDpi, dpi), Scale(value.Y, valueDpi, dpi));
    }

    /// <summary>
    /// Scales the specified value to specified display scale from its original scale.
    /// </summary>
    /// <param name="value">The value to scale.</param>
    /// <param name="dpi">The desired display scale.</param>
    /// <returns>Scaled value.</returns>
    public static Primitives.Rectangle Scale(Primitives.Rectangle value, int dpi)
    {
        // Position and size are scaled apart, so the right edge can differ by one pixel from the
        // scaled sum of X and Width.
        return new Primitives.Rectangle(Scale(value.X, dpi), Scale(value.Y, dpi), Scale(value.Width, dpi), Scale(value.Height, dpi));
    }

    /// <summary>
    /// Scales the specified value to specified display scale from its original scale.
    /// </summary>
    /// <param name="value">The value to scale.</param>
    /// <param name="dpi">The desired display scale.</param>
    /// <returns>Scaled value.</returns>
    public static Primitives.RectangleF Scale(Primitives.RectangleF value, int dpi)
    {
        return new Primitives.RectangleF(Scale(value.X, dpi), Scale(value.Y, dpi), Scale(value.Width, dpi), Scale(value.Height, dpi));
    }

    /// <summary>
    /// Scales the specified value to specified display scale from its original scale.
    /// </summary>
    /// <param name="value">The value to scale.</param>
    /// <param name="dpi">The desired display scale.</param>
    /// <returns>Scaled value.</returns>
    public static Primitives.RectangleD Scale(Primitives.RectangleD value, int dpi)
    {
        return new Primitives.RectangleD(Scale(value.X, dpi), Scale(value.Y, dpi), Scale(value.Width, dpi), Scale(value.Height, dpi));
    }

    /// <summary>
    /// Scales the specified value to specified display scale from its original scale.
    /// </summary>
    /// <param name="value">The value to scale.</param>
    /// <param name="dpi">The desired display scale.</param>
    /// <returns>Scaled value.</returns>
    public static Primitives.Rectangle Scale(Primitives.Rectangle value, int valueDpi, int dpi)
    {
        return new Primitives.Rectangle(Scale(value.X, valueDpi, dpi), Scale(value.Y, valueDpi, dpi), Scale(value.Width, valueDpi, dpi), Scale(value.Height, valueDpi, dpi));
    }

    /// <summary>
    /// Scales the specified value to specified display scale from its original scale.
    /// </summary>
    /// <param name="value">The value to scale.</param>
    /// <param name="dpi">The desired display scale.</param>
    /// <returns>Scaled value.</returns>
    public static Primitives.RectangleF Scale(Primitives.RectangleF value, int valueDpi, int dpi)
    {
        return new Primitives.RectangleF(Scale(value.X, valueDpi, dpi), Scale(value.Y, valueDpi, dpi), Scale(value.Width, valueDpi, dpi), Scale(value.Height, valueDpi, dpi));
    }

    /// <summary>
    /// Scales the specified value to specified display scale from its original scale.
    /// </summary>
    /// <param name="value">The value to scale.</param>
    /// <param name="dpi">The desired display scale.</param>
    /// <returns>Scaled value.</returns>
    public static Primitives.RectangleD Scale(Primitives.RectangleD value, int valueDpi, int dpi)
    {
        return new Primitives.RectangleD(Scale(value.X, valueDpi, dpi), Scale(value.Y, valueDpi, dpi), Scale(value.Width, valueDpi, dpi), Scale(value.Height, valueDpi, dpi));
    }

    /// <summary>
    /// Scales the specified value to specified display scale from its original scale.
    /// </summary>
    /// <param name="value">The value to scale.</param>
    /// <param name="dpi">The desired display scale.</param>
    /// <returns>Scaled value.</returns>
    public static Rectangle Scale(Rectangle value, int dpi)
    {
        return new Rectangle(Scale(value.X, dpi), Scale(value.Y, dpi), Scale(value.Width, dpi), Scale(value.Height, dpi));
    }

    /// <summary>
    /// Scales the specified value to specified display scale from its original scale.
    /// </summary>
    /// <param name="value">The value to scale.</param>
    /// <param name="dpi">The desired display scale.</param>
    /// <returns>Scaled value.</returns>
    public static Rectangle Scale(Rectangle value, int valueDpi, int dpi)
    {
        return new Rectangle(Scale(value.X, valueDpi, dpi), Scale(value.Y, valueDpi, dpi), Scale(value.Width, valueDpi, dpi), Scale(value.Height, valueDpi, dpi));
    }

    /// <summary>
    /// Scales the specified value to specified display scale from its original scale.
    /// </summary>
    /// <param name="value">The value to scale.</param>
    /// <param name="dpi">The desired display scale.</param>
    /// <returns>Scaled value.</returns>
    public static RectangleF Scale(RectangleF value, int dpi)
    {
        return new RectangleF(Scale(value.X, dpi), Scale(value.Y, dpi), Scale(value.Width, dpi), Scale(value.Height, dpi));
    }

    /// <summary>
    /// Scales the specified value to specified display scale from its original scale.
    /// </summary>
    /// <param name="value">The value to scale.</param>
    /// <param name="dpi">The desired display scale.</param>
    /// <returns>Scaled value.</returns>
    public static RectangleF Scale(RectangleF value, int valueDpi, int dpi)
    {
        return new RectangleF(Scale(value.X, valueDpi, dpi), Scale(value.Y, valueDpi, dpi), Scale(value.Width, valueDpi, dpi), Scale(value.Height, valueDpi, dpi));
    }

    /// <summary>
    /// Scales the specified value to specified display scale from its original scale.
    /// </summary>
    /// <param name="value">The value to scale.</param>
    /// <param name="dpi">The desired display scale.</param>
    /// <returns>Scaled value.</returns>
    public static Padding Scale(Padding value, int dpi)
    {
        return new Padding(Scale(value.Left, dpi), Scale(value.Top, dpi), Scale(value.Right, dpi), Scale(value.Bottom, dpi));
    }

    /// <summary>
    /// Scales the specified value to specified display scale from its original scale.
    /// </summary>
    /// <param name="value">The value to scale.</param>
    /// <param name="dpi">The desired display scale.</param>
    /// <returns>Scaled value.</returns>
    public static Padding Scale(Padding value, int valueDpi, int dpi)
    {
        return new Padding(Scale(value.Left, valueDpi, dpi), Scale(value.Top, valueDpi, dpi), Scale(value.Right, valueDpi, dpi), Scale(value.Bottom, valueDpi, dpi));
    }

    /// <summary>
    /// Padding is taken at 96 DPI and scaled to dpi before it shrinks the bounds. For example,
    /// bounds (0,0,100,50) with padding 4 on all sides at dpi 192 gives (8,8,84,34).
    /// </summary>
    public static Rectangle ApplyPadding(Rectangle bounds, Padding padding, int dpi)
    {
        var left = Scale(padding.Left, dpi);
        var top = Scale(padding.Top, dpi);

        // Width and height can go negative when the scaled padding is larger than the bounds, and
        // there is no clamp.
        bounds.X += left;
        bounds.Y += top;
        // The scaled left and top are reused here, so the offset and the shrink use the same
        // rounded amounts.
        bounds.Width -= left + Scale(padding.Right, dpi);
        bounds.Height -= top + Scale(padding.Bottom, dpi);

        return bounds;
    }
}
