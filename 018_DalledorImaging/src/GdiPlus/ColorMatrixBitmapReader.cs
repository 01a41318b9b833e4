/*
 * Reads a region of a GDI+ bitmap into a ColorMatrix: 8bpp indexed bitmaps go through their
 * palette, every other pixel format goes through a packed converter to RGB24, and the bitmap bits
 * stay locked only while the conversion runs.
 */
namespace Dalledor.Imaging.GdiPlus
{
	public class ColorMatrixBitmapReader : ImageMatrixBitmapReader<ColorMatrix>
	{
		public static ColorMatrixBitmapReader Instance { get; } = new ColorMatrixBitmapReader();

		protected override void LoadCore(ColorMatrix matrix, System.Drawing.Bitmap bitmap, System.Drawing.Rectangle rect)
		{
			// Locking in the bitmap's own pixel format means GDI+ does no conversion before the
			// converter reads the bits.
			System.Drawing.Imaging.BitmapData data = bitmap.LockBits(rect, System.Drawing.Imaging.ImageLockMode.ReadOnly, bitmap.PixelFormat);
			try
			{
				if (data.PixelFormat == System.Drawing.Imaging.PixelFormat.Format8bppIndexed)
				{
					ColorSpaceConverter.Y8IndexedToMatrix(data.Scan0, data.Width, data.Height, data.Stride, matrix, ConvertPalette(bitmap.Palette));
					return;
				}

				IPackedToPackedColorConverter converter = ColorSpaceConverter.GetConverter<IPackedToPackedColorConverter>(data.PixelFormat.ToImageDataFormat(), ImageDataFormat.RGB24);
				converter.ConvertToMatrix(data.Scan0, data.Stride, data.Width, data.Height, matrix);
			}
			finally
			{
				bitmap.UnlockBits(data);
			}
		}
	}
}
