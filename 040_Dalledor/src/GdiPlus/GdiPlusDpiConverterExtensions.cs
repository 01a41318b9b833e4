/*
 * Scales System.Drawing points, sizes and rectangles through a DpiConverter, sending horizontal
 * values through RescaleX and vertical ones through RescaleY. Every overload checks the converter
 * for null first and builds a new value, leaving the argument as it was.
 */
using System.Drawing;
using Dalledor.Framework;

namespace Dalledor.GdiPlus
{
	public static class GdiPlusDpiConverterExtensions
	{
		public static Point Rescale(this DpiConverter dpiConverter, Point point)
		{
			Verify.Argument.IsNotNull(dpiConverter, "dpiConverter");

			return new Point(
				dpiConverter.RescaleX(point.X),
				dpiConverter.RescaleY(point.Y));
		}
		
		public static PointF Rescale(this DpiConverter dpiConverter, PointF point)
		{
			Verify.Argument.IsNotNull(dpiConverter, "dpiConverter");

			return new PointF(
				dpiConverter.RescaleX(point.X),
				dpiConverter.RescaleY(point.Y));
		}
		
		/// <summary>
		/// Width counts as horizontal and Height as vertical.
		/// </summary>
		public static Size Rescale(this DpiConverter dpiConverter, Size size)
		{
			Verify.Argument.IsNotNull(dpiConverter, "dpiConverter");

			return new Size(
				dpiConverter.RescaleX(size.Width),
				dpiConverter.RescaleY(size.Height));
		}
		
		public static SizeF Rescale(this DpiConverter dpiConverter, SizeF size)
		{
			Verify.Argument.IsNotNull(dpiConverter, "dpiConverter");

			return new SizeF(
				dpiConverter.RescaleX(size.Width),
				dpiConverter.RescaleY(size.Height));
		}
		
		public static Rectangle Rescale(this DpiConverter dpiConverter, Rectangle rectangle)
		{
			Verify.Argument.IsNotNull(dpiConverter, "dpiConverter");

			// Both position and extent are scaled, so X and Width go through RescaleX while Y and
			// Height go through RescaleY; the rectangle moves and resizes together.
			return new Rectangle(
				dpiConverter.RescaleX(rectangle.X),
				dpiConverter.RescaleY(rectangle.Y),
				dpiConverter.RescaleX(rectangle.Width),
				dpiConverter.RescaleY(rectangle.Height));
		}
		
		public static RectangleF Rescale(this DpiConverter dpiConverter, RectangleF rectangle)
		{
			Verify.Argument.IsNotNull(dpiConverter, "dpiConverter");

			return new RectangleF(
				dpiConverter.RescaleX(rectangle.X),
				dpiConverter.RescaleY(rectangle.Y),
				dpiConverter.RescaleX(rectangle.Width),
				dpiConverter.RescaleY(rectangle.Height));
		}
	}
}
