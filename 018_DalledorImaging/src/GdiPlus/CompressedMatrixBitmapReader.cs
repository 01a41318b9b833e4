/*
 * Fills a CompressedMatrix from a region of a GDI+ bitmap. It locks that region read-only and lets
 * ColorSpaceConverter translate the pixels, and the using block releases the lock even if the
 * conversion throws.
 */
namespace Dalledor.Imaging.GdiPlus
{
	using System.Drawing;
	using System.Drawing.Imaging;

	public class CompressedMatrixBitmapReader : ImageMatrixBitmapReader<CompressedMatrix>
	{
		#region Instance
		public static CompressedMatrixBitmapReader Instance { get; } = new CompressedMatrixBitmapReader();
		#endregion

		protected override void LoadCore(CompressedMatrix matrix, Bitmap bitmap, Rectangle rect)
		{
			using (var imgData = bitmap.Lock(rect, ImageLockMode.ReadOnly))
			{
				ColorSpaceConverter.Convert(imgData, matrix);
			}
		}
	}
}
