/*
 * Wraps a BitmapData that is already locked in an ImageData view over the same scan-line memory
 * and stride, with its pixel format translated to ImageDataFormat.
 */
namespace Dalledor.Imaging.GdiPlus
{
	using System.Drawing.Imaging;

	public static class BitmapDataExtensions
	{
		public static ImageData AsImageData(this BitmapData bitmapData)
		{
			Verify.Argument.IsNotNull(bitmapData, "bitmapData");
			return new ImageData(new ImageDataSlice(bitmapData.Scan0, bitmapData.Stride), bitmapData.Width, bitmapData.Height, bitmapData.PixelFormat.ToImageDataFormat());
		}
	}
}
