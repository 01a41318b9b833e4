/*
 * Copies geometry values between System.Drawing and Dalledor.Primitives in both directions, with
 * one overload for each shape and for each array of that shape. Single values are rebuilt from
 * their fields. Each array overload allocates a new array and runs every element through the
 * matching single-value overload, so input arrays are never changed. Integer and float kinds stay
 * apart: Point maps only to Point, and PointF only to PointF.
 */
using Point = Dalledor.Primitives.Point;
using PointF = Dalledor.Primitives.PointF;
using Size = Dalledor.Primitives.Size;
using SizeF = Dalledor.Primitives.SizeF;
using Rectangle = Dalledor.Primitives.Rectangle;
using RectangleF = Dalledor.Primitives.RectangleF;

namespace Dalledor.GdiPlus;

/// <summary>
/// Field-by-field conversion between System.Drawing geometry and the Dalledor.Primitives types; the
/// aliases above make unqualified Point, Size and Rectangle mean the primitive types, so
/// System.Drawing ones are written in full.
/// </summary>
public static class PrimitivesExtensions
{
	/// <summary>
	/// Each field is copied as it is, with no scaling or rounding.
	/// </summary>
	public static Point ToPrimitive(this System.Drawing.Point point)
	{
		return new Point(point.X, point.Y);
	}

	public static PointF ToPrimitive(this System.Drawing.PointF point)
	{
		return new PointF(point.X, point.Y);
	}

	public static Size ToPrimitive(this System.Drawing.Size size)
	{
		return new Size(size.Width, size.Height);
	}

	public static SizeF ToPrimitive(this System.Drawing.SizeF size)
	{
		return new SizeF(size.Width, size.Height);
	}

	public static Rectangle ToPrimitive(this System.Drawing.Rectangle rectangle)
	{
		// Built from position and size rather than from edges, so the four values map one to one.
		return new Rectangle(rectangle.X, rectangle.Y, rectangle.Width, rectangle.Height);
	}

	public static RectangleF ToPrimitive(this System.Drawing.RectangleF rectangle)
	{
		return new RectangleF(rectangle.X, rectangle.Y, rectangle.Width, rectangle.Height);
	}

	/// <summary>
	/// Opposite direction: a primitive value becomes a new System.Drawing value of the same shape,
	/// again field by field.
	/// </summary>
	public static System.Drawing.Point ToGDI(this Point point)
	{
		return new System.Drawing.Point(point.X, point.Y);
	}


	public static System.Drawing.PointF ToGDI(this PointF point)
	{
		return new System.Drawing.PointF(point.X, point.Y);
	}

	public static System.Drawing.Size ToGDI(this Size size)
	{
		return new System.Drawing.Size(size.Width, size.Height);
	}

	public static System.Drawing.SizeF ToGDI(this SizeF size)
	{
		return new System.Drawing.SizeF(size.Width, size.Height);
	}

	public static System.Drawing.Rectangle ToGDI(this Rectangle rectangle)
	{
		return new System.Drawing.Rectangle(rectangle.X, rectangle.Y, rectangle.Width, rectangle.Height);
	}

	public static System.Drawing.RectangleF ToGDI(this RectangleF rectangle)
	{
		return new System.Drawing.RectangleF(rectangle.X, rectangle.Y, rectangle.Width, rectangle.Height);
	}

	/// <summary>
	/// A null array returns null instead of throwing. Otherwise, for example, three points in give
	/// a new array of three converted points in the same order.
	/// </summary>
	public static Point[] ToPrimitive(this System.Drawing.Point[] points)
	{
		if (points == null)
		{
			return null;
		}

		// The new array has the input's length and every slot is written, so an empty input gives
		// a new empty array.
		Point[] result = new Point[points.Length];
		for (int i = 0; i < points.Length; ++i)
		{
			result[i] = points[i].ToPrimitive();
		}

		return result;
	}

	public static PointF[] ToPrimitive(this System.Drawing.PointF[] points)
	{
		if (points == null)
		{
			return null;
		}

		PointF[] result = new PointF[points.Length];
		for (int i = 0; i < points.Length; ++i)
		{
			result[i] = points[i].ToPrimitive();
		}

		return result;
	}

	public static Size[] ToPrimitive(this System.Drawing.Size[] sizes)
	{
		if (sizes == null)
		{
			return null;
		}

		Size[] result = new Size[sizes.Length];
		for (int i = 0; i < sizes.Length; ++i)
		{
			result[i] = sizes[i].ToPrimitive();
		}

		return result;
	}

	public static SizeF[] ToPrimitive(this System.Drawing.SizeF[] sizes)
	{
		if (sizes == null)
		{
			return null;
		}

		SizeF[] result = new SizeF[sizes.Length];
		for (int i = 0; i < sizes.Length; ++i)
		{
			result[i] = sizes[i].ToPrimitive();
		}

		return result;
	}

	/// <summary>
	/// Same pattern as the point overloads; each element goes through the single-rectangle
	/// ToPrimitive.
	/// </summary>
	public static Rectangle[] ToPrimitive(this System.Drawing.Rectangle[] sizes)
	{
		if (sizes == null)
		{
			return null;
		}

		Rectangle[] result = new Rectangle[sizes.Length];
		for (int i = 0; i < sizes.Length; ++i)
		{
			result[i] = sizes[i].ToPrimitive();
		}

		return result;
	}

	public static RectangleF[] ToPrimitive(this System.Drawing.RectangleF[] sizes)
	{
		if (sizes == null)
		{
			return null;
		}

		RectangleF[] result = new RectangleF[sizes.Length];
		for (int i = 0; i < sizes.Length; ++i)
		{
			result[i] = sizes[i].ToPrimitive();
		}

		return result;
	}

	/// <summary>
	/// The array conversions back to System.Drawing mirror the ones above, with null in giving null
	/// out.
	/// </summary>
	public static System.Drawing.Point[] ToGDI(this Point[] points)
	{
		if (points == null)
		{
			return null;
		}

		System.Drawing.Point[] result = new System.Drawing.Point[points.Length];
		for (int i = 0; i < points.Length; ++i)
		{
			// Calls the single-value ToGDI, so any change to that conversion reaches arrays as
			// well.
			result[i] = points[i].ToGDI();
		}

		return result;
	}

	public static System.Drawing.PointF[] ToGDI(this PointF[] points)
	{
		if (points == null)
		{
			return null;
		}

		System.Drawing.PointF[] result = new System.Drawing.PointF[points.Length];
		for (int i = 0; i < points.Length; ++i)
		{
			result[i] = points[i].ToGDI();
		}

		return result;
	}

	public static System.Drawing.Size[] ToGDI(this Size[] sizes)
	{
		if (sizes == null)
		{
			return null;
		}

		System.Drawing.Size[] result = new System.Drawing.Size[sizes.Length];
		for (int i = 0; i < sizes.Length; ++i)
		{
			result[i] = sizes[i].ToGDI();
		}

		return result;
	}

	public static System.Drawing.SizeF[] ToGDI(this SizeF[] sizes)
	{
		if (sizes == null)
		{
			return null;
		}

		System.Drawing.SizeF[] result = new System.Drawing.SizeF[sizes.Length];
		for (int i = 0; i < sizes.Length; ++i)
		{
			result[i] = sizes[i].ToGDI();
		}

		return result;
	}

	public static System.Drawing.Rectangle[] ToGDI(this Rectangle[] sizes)
	{
		if (sizes == null)
		{
			return null;
		}

		System.Drawing.Rectangle[] result = new System.Drawing.Rectangle[sizes.Length];
		for (int i = 0; i < sizes.Length; ++i)
		{
			result[i] = sizes[i].ToGDI();
		}

		return result;
	}

	public static System.Drawing.RectangleF[] ToGDI(this RectangleF[] sizes)
	{
		if (sizes == null)
		{
			return null;
		}

		// The result is a separate array; writing to it leaves the caller's input untouched.
		System.Drawing.RectangleF[] result = new System.Drawing.RectangleF[sizes.Length];
		for (int i = 0; i < sizes.Length; ++i)
		{
			result[i] = sizes[i].ToGDI();
		}

		return result;
	}
}
