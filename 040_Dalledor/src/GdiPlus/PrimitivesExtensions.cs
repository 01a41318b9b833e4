/*
 * Each scalar overload builds a new value from the source's coordinates or extents, and each array
 * overload runs the matching scalar conversion on every element into a new array of the same
 * length and order. Conversions go both ways, ToPrimitive into the Dalledor types and ToGDI back
 * to System.Drawing, and none of them changes its argument.
 */
using System.Drawing;
using Dalledor.Primitives;
using Point = Dalledor.Primitives.Point;
using PointF = Dalledor.Primitives.PointF;
using Rectangle = Dalledor.Primitives.Rectangle;
using RectangleF = Dalledor.Primitives.RectangleF;
using Size = Dalledor.Primitives.Size;
using SizeF = Dalledor.Primitives.SizeF;

namespace Dalledor.GdiPlus
{
  /// <summary>
  /// Converts between System.Drawing and Dalledor.Primitives types field by field. The aliases above
  /// make the unqualified names mean the Dalledor types.
  /// </summary>
  public static class PrimitivesExtensions
  {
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
      return new Rectangle(rectangle.X, rectangle.Y, rectangle.Width, rectangle.Height);
    }

    public static RectangleF ToPrimitive(this System.Drawing.RectangleF rectangle)
    {
      return new RectangleF(rectangle.X, rectangle.Y, rectangle.Width, rectangle.Height);
    }

    /// <summary>
    /// Reverse of the Point conversion above, copying X and Y back into a System.Drawing.Point.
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
    /// A null array yields null rather than an exception, and an empty array yields a new empty
    /// array; otherwise element i of the result is the conversion of element i of the input, so
    /// three points give a three-element array in the same order.
    /// </summary>
    public static Point[] ToPrimitive(this System.Drawing.Point[] points)
    {
      if (points == null)
      {
        return null;
      }

      var newArray = new Point[points.Length];

      for (var i = 0; i < points.Length; i++)
      {
        newArray[i] = points[i].ToPrimitive();
      }

      return newArray;
    }

    /// <summary>
    /// Same null and empty handling as the Point array overload, converting each element with the
    /// scalar PointF conversion.
    /// </summary>
    public static PointF[] ToPrimitive(this System.Drawing.PointF[] points)
    {
      if (points == null)
      {
        return null;
      }

      var newArray = new PointF[points.Length];

      for (var i = 0; i < points.Length; i++)
      {
        newArray[i] = points[i].ToPrimitive();
      }

      return newArray;
    }

    /// <summary>
    /// Null stays null; each element goes through the scalar Size conversion into a new array.
    /// </summary>
    public static Size[] ToPrimitive(this System.Drawing.Size[] sizes)
    {
      if (sizes == null)
      {
        return null;
      }

      var newArray = new Size[sizes.Length];

      for (var i = 0; i < sizes.Length; i++)
      {
        newArray[i] = sizes[i].ToPrimitive();
      }

      return newArray;
    }

    /// <summary>
    /// Null stays null; the source array is only read, and the result is a separate array of
    /// converted SizeF values.
    /// </summary>
    public static SizeF[] ToPrimitive(this System.Drawing.SizeF[] sizes)
    {
      if (sizes == null)
      {
        return null;
      }

      var newArray = new SizeF[sizes.Length];

      for (var i = 0; i < sizes.Length; i++)
      {
        newArray[i] = sizes[i].ToPrimitive();
      }

      return newArray;
    }

    /// <summary>
    /// Converts every rectangle with the scalar Rectangle conversion, keeping order; null input
    /// returns null.
    /// </summary>
    public static Rectangle[] ToPrimitive(this System.Drawing.Rectangle[] sizes)
    {
      if (sizes == null)
      {
        return null;
      }

      var newArray = new Rectangle[sizes.Length];

      for (var i = 0; i < sizes.Length; i++)
      {
        newArray[i] = sizes[i].ToPrimitive();
      }

      return newArray;
    }
    
    /// <summary>
    /// Same pattern for RectangleF: null returns null, and each element is converted in index
    /// order.
    /// </summary>
    public static RectangleF[] ToPrimitive(this System.Drawing.RectangleF[] sizes)
    {
      if (sizes == null)
      {
        return null;
      }

      var newArray = new RectangleF[sizes.Length];

      for (var i = 0; i < sizes.Length; i++)
      {
        newArray[i] = sizes[i].ToPrimitive();
      }

      return newArray;
    }

    /// <summary>
    /// Reverse direction for point arrays: null returns null, an empty array returns an empty
    /// array, and each element goes through ToGDI.
    /// </summary>
    public static System.Drawing.Point[] ToGDI(this Point[] points)
    {
      if (points == null)
      {
        return null;
      }

      var newArray = new System.Drawing.Point[points.Length];

      for (var i = 0; i < points.Length; i++)
      {
        newArray[i] = points[i].ToGDI();
      }

      return newArray;
    }
    
    /// <summary>
    /// Each PointF element is converted with the scalar ToGDI; null input gives null output.
    /// </summary>
    public static System.Drawing.PointF[] ToGDI(this PointF[] points)
    {
      if (points == null)
      {
        return null;
      }

      var newArray = new System.Drawing.PointF[points.Length];

      for (var i = 0; i < points.Length; i++)
      {
        newArray[i] = points[i].ToGDI();
      }

      return newArray;
    }

    /// <summary>
    /// Null stays null; otherwise a new System.Drawing.Size array is filled element by element.
    /// </summary>
    public static System.Drawing.Size[] ToGDI(this Size[] sizes)
    {
      if (sizes == null)
      {
        return null;
      }

      var newArray = new System.Drawing.Size[sizes.Length];

      for (var i = 0; i < sizes.Length; i++)
      {
        newArray[i] = sizes[i].ToGDI();
      }

      return newArray;
    }

    /// <summary>
    /// Null stays null; the result has the same length as the input, one converted SizeF per slot.
    /// </summary>
    public static System.Drawing.SizeF[] ToGDI(this SizeF[] sizes)
    {
      if (sizes == null)
      {
        return null;
      }

      var newArray = new System.Drawing.SizeF[sizes.Length];

      for (var i = 0; i < sizes.Length; i++)
      {
        newArray[i] = sizes[i].ToGDI();
      }

      return newArray;
    }
    
    /// <summary>
    /// Converts every rectangle back to System.Drawing with the scalar ToGDI, keeping order; null
    /// returns null.
    /// </summary>
    public static System.Drawing.Rectangle[] ToGDI(this Rectangle[] sizes)
    {
      if (sizes == null)
      {
        return null;
      }

      var newArray = new System.Drawing.Rectangle[sizes.Length];

      for (var i = 0; i < sizes.Length; i++)
      {
        newArray[i] = sizes[i].ToGDI();
      }

      return newArray;
    }

    /// <summary>
    /// Same for RectangleF arrays: null returns null and each element maps to its System.Drawing
    /// counterpart.
    /// </summary>
    public static System.Drawing.RectangleF[] ToGDI(this RectangleF[] sizes)
    {
      if (sizes == null)
      {
        return null;
      }

      var newArray = new System.Drawing.RectangleF[sizes.Length];

      for (var i = 0; i < sizes.Length; i++)
      {
        newArray[i] = sizes[i].ToGDI();
      }

      return newArray;
    }
  }
}
