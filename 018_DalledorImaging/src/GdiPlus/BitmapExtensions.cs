/*
 * Locks a region of a GDI+ Bitmap and exposes the locked memory as ImageData; disposing that
 * object calls UnlockBits on the bitmap. Each public Lock overload checks for null, then calls
 * LockCore with the caller's rectangle or the full bitmap bounds, and with the caller's pixel
 * format or the bitmap's own. Callers must dispose the result, typically with a using block, to
 * release the lock.
 */
namespace Dalledor.Imaging.GdiPlus
{
	using System.Drawing;
	using System.Drawing.Imaging;
	using System.Runtime.CompilerServices;
	using Dalledor.GdiPlus;

	public static class BitmapExtensions
	{
		/// <summary>
		/// Keeps the bitmap and its lock data with the view, so disposing the view can release the
		/// lock.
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
			/// Unlocks only on explicit disposal; on the finalizer path other managed objects such
			/// as the bitmap may already be finalized.
			/// </summary>
			protected override void Dispose(bool disposing)
			{
				if (disposing) _bitmap.UnlockBits(_data);
				base.Dispose(disposing);
			}
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		private static ImageData LockCore(Bitmap bitmap, Rectangle rect, ImageLockMode lockMode, PixelFormat pixelFormat)
		{
			// The format is converted before LockBits, so if the conversion throws, no lock has
			// been taken yet.
			ImageDataFormat format = pixelFormat.ToImageDataFormat();
			BitmapData data = bitmap.LockBits(rect, lockMode, pixelFormat);
			return new BitmapImageData(bitmap, data, format);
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

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public static Rectangle GetBounds(this Bitmap bitmap)
		{
			// The whole bitmap anchored at the origin; for example, a 640x480 bitmap gives (0, 0,
			// 640, 480).
			return new Rectangle(0, 0, bitmap.Width, bitmap.Height);
		}
	}
}
