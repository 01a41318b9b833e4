/*
 * Encodes an IImageMatrix as a single-frame, non-interlaced PNG with WPF, written to a stream or
 * to a file that is created or overwritten. Both public overloads check their arguments and then
 * call SaveCore. SaveCore maps the matrix's format to a WPF pixel format, which throws
 * NotSupportedException for unmapped names. It then wraps DataArray and Stride in a BitmapSource
 * at 96 DPI with no palette, and saves it.
 */
namespace Dalledor.Imaging.WPF
{
	using System.IO;
	using System.Windows.Media.Imaging;

	public class WpfPngMatrixWriter : IImageMatrixWriter<IImageMatrix, Stream>, IImageMatrixWriter<IImageMatrix, string>
	{
		#region Instance
		private const double DpiX = 96.0;
		private const double DpiY = 96.0;

		public static WpfPngMatrixWriter Instance { get; } = new WpfPngMatrixWriter();
		#endregion

		protected void SaveCore(IImageMatrix matrix, Stream stream)
		{
			var format = matrix.DataFormat.ToWPFPixelFormat();
			var encoder = new PngBitmapEncoder { Interlace = PngInterlaceOption.Off };
			var bitmapSource = BitmapSource.Create(matrix.Width, matrix.Height, DpiX, DpiY, format, null, matrix.DataArray, matrix.Stride);
			encoder.Frames.Add(BitmapFrame.Create(bitmapSource));
			encoder.Save(stream);
		}

		#region IImageWriter<IImageMatrix,Stream> Members
		public void Save(IImageMatrix matrix, Stream stream)
		{
			Verify.Argument.IsNotNull(matrix, "matrix");
			Verify.Argument.IsNotNull(stream, "stream");

			SaveCore(matrix, stream);
		}
		#endregion

		#region IImageWriter<IImageMatrix,string> Members
		public void Save(IImageMatrix matrix, string fileName)
		{
			Verify.Argument.IsNotNull(matrix, "matrix");
			Verify.Argument.IsNeitherNullNorWhitespace(fileName, "fileName");

			using (var stream = new FileStream(fileName, FileMode.Create, FileAccess.Write, FileShare.Read))
			{
				SaveCore(matrix, stream);
			}
		}
		#endregion
	}
}
