/*
 * Decodes a PNG with WPF and copies the first frame's pixels into an IImageMatrix. The matrix is
 * resized to the image size, and then the pixels are copied row by row using the matrix's Stride,
 * so its row layout must fit the decoded pixel format. The file-name overload opens the file
 * read-only, lets other readers share it, and delegates to the stream overload.
 */
namespace Dalledor.Imaging.WPF
{
	using System.IO;
	using System.Windows.Media.Imaging;

	public class WpfPngMatrixReader : IImageMatrixReader<IImageMatrix, Stream>, IImageMatrixReader<IImageMatrix, string>
	{
		#region Instance
		public static WpfPngMatrixReader Instance { get; } = new WpfPngMatrixReader();
		#endregion

		#region IImageReader<IImageMatrix,Stream> Members
		public void Load(IImageMatrix matrix, Stream stream)
		{
			Verify.Argument.IsNotNull(matrix, "matrix");
			Verify.Argument.IsNotNull(stream, "stream");

			// PreservePixelFormat keeps the PNG's own pixel layout rather than converting it.
			var decoder = new PngBitmapDecoder(stream, BitmapCreateOptions.PreservePixelFormat, BitmapCacheOption.Default);
			var bitmapFrame = BitmapFrame.Create(decoder.Frames[0]);

			matrix.Resize(bitmapFrame.PixelWidth, bitmapFrame.PixelHeight);
			bitmapFrame.CopyPixels(matrix.DataArray, matrix.Stride, 0);
		}
		#endregion

		#region IImageReader<IImageMatrix,string> Members
		public void Load(IImageMatrix matrix, string fileName)
		{
			Verify.Argument.IsNotNull(matrix, "matrix");
			Verify.Argument.IsNeitherNullNorWhitespace(fileName, "fileName");

			using (var stream = new FileStream(fileName, FileMode.Open, FileAccess.Read, FileShare.Read))
			{
				Load(matrix, stream);
			}
		}
		#endregion
	}
}
