/*
 * Locks a Bitmap's pixels and wraps the locked memory as ImageData whose disposal unlocks them
 * again. Every Lock overload checks the bitmap for null and passes a rectangle to LockCore. That
 * rectangle is either a GDI+ one, a Dalledor one converted with ToGDI, or the whole bitmap. A
 * pixel format goes with it, by default the bitmap's own. The same file also sorts exception types
 * into critical and non-critical.
 */
namespace Dalledor.Imaging.GdiPlus
{
  using Dalledor.GdiPlus;
  using System;
  using System.Drawing;
  using System.Drawing.Imaging;
  using System.Runtime.CompilerServices;

  public static class BitmapExtensions
  {
    /// <summary>
    /// Represents a lockable bitmap image data that uses the bitmap pixel format.
    /// </summary>
    private sealed class BitmapImageData : ImageData
    {
      private readonly Bitmap _bitmap;
      private readonly BitmapData _data;

      public BitmapImageData(Bitmap bitmap, BitmapData data, ImageDataFormat format)
        : base(new ImageDataSlice(data.Scan0, data.Stride), data.Width, data.Height, format)
      {
        _bitmap = bitmap;
        _data = data;
      }

      /// <summary>
      /// Unlocking runs only when disposing is true, so the caller must dispose the returned
      /// ImageData to hand the pixels back to the bitmap; the base disposal follows.
      /// </summary>
      protected override void Dispose(Boolean disposing)
      {
        if (disposing)
        {
          _bitmap.UnlockBits(_data);
        }

        base.Dispose(disposing);
      }
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    private static ImageData LockCore(Bitmap bitmap, Rectangle rect, ImageLockMode lockMode, PixelFormat pixelFormat)
    {
      // The format is converted before LockBits, so a failed conversion throws while the bitmap is
      // still unlocked.
      var imageDataFormat = pixelFormat.ToImageDataFormat();
      var data = bitmap.LockBits(rect, lockMode, pixelFormat);

      return new BitmapImageData(bitmap, data, imageDataFormat);
    }

    public static ImageData Lock(this Bitmap bitmap, Rectangle rect, ImageLockMode lockMode)
    {
      Verify.Argument.IsNotNull(bitmap, "bitmap");

      return LockCore(bitmap, rect, lockMode, bitmap.PixelFormat);
    }

    public static ImageData Lock(this Bitmap bitmap, Primitives.Rectangle rect, ImageLockMode lockMode)
    {
      Verify.Argument.IsNotNull(bitmap, "bitmap");

      return LockCore(bitmap, rect.ToGDI(), lockMode, bitmap.PixelFormat);
    }

    /// <summary>
    /// Example: on a 640x480 bitmap this locks Rectangle(0, 0, 640, 480) in the bitmap's own pixel
    /// format.
    /// </summary>
    public static ImageData Lock(this Bitmap bitmap, ImageLockMode lockMode)
    {
      Verify.Argument.IsNotNull(bitmap, "bitmap");

      return LockCore(bitmap, bitmap.GetBounds(), lockMode, bitmap.PixelFormat);
    }

    public static ImageData Lock(this Bitmap bitmap, Rectangle rect, ImageLockMode lockMode, PixelFormat pixelFormat)
    {
      Verify.Argument.IsNotNull(bitmap, "bitmap");

      return LockCore(bitmap, rect, lockMode, pixelFormat);
    }

    public static ImageData Lock(this Bitmap bitmap, Primitives.Rectangle rect, ImageLockMode lockMode, PixelFormat pixelFormat)
    {
      Verify.Argument.IsNotNull(bitmap, "bitmap");

      return LockCore(bitmap, rect.ToGDI(), lockMode, pixelFormat);
    }

    public static ImageData Lock(this Bitmap bitmap, ImageLockMode lockMode, PixelFormat pixelFormat)
    {
      Verify.Argument.IsNotNull(bitmap, "bitmap");

      return LockCore(bitmap, bitmap.GetBounds(), lockMode, pixelFormat);
    }

    /// <summary>
    /// The rectangle starts at 0, 0 and covers the bitmap's full width and height.
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static Rectangle GetBounds(this Bitmap bitmap)
    {
      return new Rectangle(0, 0, bitmap.Width, bitmap.Height);
    }
  }
}

namespace Dalledor.Imaging
{
  using System;

  internal static class ExceptionExtensions
  {
    /// <summary>
    /// True when the exception is one of the six listed types or derives from one of them; any
    /// other exception, and a null argument, give false.
    /// </summary>
    public static Boolean IsCritical(this Exception exception)
    {
      return exception is NullReferenceException ||
             exception is StackOverflowException ||
             exception is OutOfMemoryException ||
             exception is System.Threading.ThreadAbortException ||
             exception is IndexOutOfRangeException ||
             exception is AccessViolationException;
    }
  }
}
