/*
 * Reads a region of a GDI+ bitmap into a MatrixY16: 8bpp indexed data goes through the palette,
 * and other formats go through a packed converter to Y16.
 */
namespace Dalledor.Imaging.GdiPlus
{
	[System.CLSCompliant(false)]
	public class MatrixY16BitmapReader : ImageMatrixBitmapReader<MatrixY16>
	{
		public static MatrixY16BitmapReader Instance { get; } = new MatrixY16BitmapReader();

		protected override void LoadCore(MatrixY16 matrix, System.Drawing.Bitmap bitmap, System.Drawing.Rectangle rect)
		{
			System.Drawing.Imaging.BitmapData data = bitmap.LockBits(rect, System.Drawing.Imaging.ImageLockMode.ReadOnly, bitmap.PixelFormat);
			try
			{
				if (data.PixelFormat == System.Drawing.Imaging.PixelFormat.Format8bppIndexed)
				{
					ColorSpaceConverter.Y8IndexedToMatrix(data.Scan0, data.Width, data.Height, data.Stride, matrix, ConvertPalette(bitmap.Palette));
					return;
				}

				// ToImageDataFormat throws NotSupportedException for pixel formats it has no
				// mapping for, such as 4bpp indexed, before any conversion starts.
				IPackedToPackedColorConverter converter = ColorSpaceConverter.GetConverter<IPackedToPackedColorConverter>(data.PixelFormat.ToImageDataFormat(), ImageDataFormat.Y16);
				converter.ConvertToMatrix(data.Scan0, data.Stride, data.Width, data.Height, matrix);
			}
			finally
			{
				bitmap.UnlockBits(data);
			}
		}
	}
}
