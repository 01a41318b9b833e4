using System.Drawing;
using System.Windows.Forms;
using Dalledor.Framework;

namespace Dalledor.GdiPlus;

/// <summary>
/// Provides extension methods for DPI conversions using GDI+ Point and Size.
/// </summary>
public static class GdiPlusDpiConverterExtensions
{
	/// <summary>
	/// Rescales a point using the DPI converter.
	/// </summary>
	/// <param name="dpiConverter">The DPI converter.</param>
	/// <param name="point">The point to rescale.</param>
	/// <returns>The rescaled point.</returns>
	public static Point Rescale(this DpiConverter dpiConverter, Point point)
	{
		Verify.Argument.IsNotNull(dpiConverter);

		// Each axis uses its own converter method, so horizontal and vertical scaling stay
		// independent.
		return new Point(dpiConverter.RescaleX(point.X), dpiConverter.RescaleY(point.Y));
	}

	/// <summary>
	/// Rescales a point using the DPI converter.
	/// </summary>
	/// <param name="dpiConverter">The DPI converter.</param>
	/// <param name="point">The point to rescale.</param>
	/// <returns>The rescaled point.</returns>
	public static PointF Rescale(this DpiConverter dpiConverter, PointF point)
	{
		Verify.Argument.IsNotNull(dpiConverter);

		return new PointF(dpiConverter.RescaleX(point.X), dpiConverter.RescaleY(point.Y));
	}

	/// <summary>
	/// Rescales a size using the DPI converter.
	/// </summary>
	/// <param name="dpiConverter">The DPI converter.</param>
	/// <param name="size">The size to rescale.</param>
	/// <returns>The rescaled size.</returns>
	public static Size Rescale(this DpiConverter dpiConverter, Size size)
	{
		Verify.Argument.IsNotNull(dpiConverter);

		// Width pairs with RescaleX and Height with RescaleY, matching the point overloads.
		return new Size(dpiConverter.RescaleX(size.Width), dpiConverter.RescaleY(size.Height));
	}

	/// <summary>
	/// Rescales a size using the DPI converter.
	/// </summary>
	/// <param name="dpiConverter">The DPI converter.</param>
	/// <param name="size">The size to rescale.</param>
	/// <returns>The rescaled size.</returns>
	public static SizeF Rescale(this DpiConverter dpiConverter, SizeF size)
	{
		Verify.Argument.IsNotNull(dpiConverter);

		return new SizeF(dpiConverter.RescaleX(size.Width), dpiConverter.RescaleY(size.Height));
	}

	/// <summary>
	/// Rescales a rectangle using the DPI converter.
	/// </summary>
	/// <param name="dpiConverter">The DPI converter.</param>
	/// <param name="rectangle">The rectangle to rescale.</param>
	/// <returns>The rescaled rectangle.</returns>
	public static Rectangle Rescale(this DpiConverter dpiConverter, Rectangle rectangle)
	{
		Verify.Argument.IsNotNull(dpiConverter);

		// Position and size are scaled separately, so the new right edge is RescaleX(X) +
		// RescaleX(Width), not RescaleX of the old Right.
		return new Rectangle(dpiConverter.RescaleX(rectangle.X), dpiConverter.RescaleY(rectangle.Y),
			dpiConverter.RescaleX(rectangle.Width), dpiConverter.RescaleY(rectangle.Height));
	}

	/// <summary>
	/// Rescales a rectangle using the DPI converter.
	/// </summary>
	/// <param name="dpiConverter">The DPI converter.</param>
	/// <param name="rectangle">The rectangle to rescale.</param>
	/// <returns>The rescaled rectangle.</returns>
	public static RectangleF Rescale(this DpiConverter dpiConverter, RectangleF rectangle)
	{
		Verify.Argument.IsNotNull(dpiConverter);

		// Same edge rule as the integer overload: the right edge is RescaleX(X) + RescaleX(Width).
		return new RectangleF(dpiConverter.RescaleX(rectangle.X), dpiConverter.RescaleY(rectangle.Y),
			dpiConverter.RescaleX(rectangle.Width), dpiConverter.RescaleY(rectangle.Height));
	}
}
