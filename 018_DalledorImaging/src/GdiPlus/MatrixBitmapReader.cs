/*
 * Reads a region of a GDI+ bitmap into a Matrix: 8bpp indexed data is mapped through the bitmap's
 * palette, and other formats are converted to Y8 by a packed converter. The bits are unlocked in a
 * finally block even if the conversion throws.
 */
namespace Dalledor.Imaging.GdiPlus
{
	public class MatrixBitmapReader : ImageMatrixBitmapReader<Matrix>
	{
		public static MatrixBitmapReader Instance { get; } = new MatrixBitmapReader();

		protected override void LoadCore(Matrix matrix, System.Drawing.Bitmap bitmap, System.Drawing.Rectangle rect)
		{
			System.Drawing.Imaging.BitmapData data = bitmap.LockBits(rect, System.Drawing.Imaging.ImageLockMode.ReadOnly, bitmap.PixelFormat);
			try
			{
				if (data.PixelFormat == System.Drawing.Imaging.PixelFormat.Format8bppIndexed)
				{
					ColorSpaceConverter.Y8IndexedToMatrix(data.Scan0, data.Width, data.Height, data.Stride, matrix, ConvertPalette(bitmap.Palette));
					return;
				}

				IPackedToPackedColorConverter converter = ColorSpaceConverter.GetConverter<IPackedToPackedColorConverter>(data.PixelFormat.ToImageDataFormat(), ImageDataFormat.Y8);
				converter.ConvertToMatrix(data.Scan0, data.Stride, data.Width, data.Height, matrix);
			}
			finally
			{
				bitmap.UnlockBits(data);
			}
		}
	}
}
