/*
 * Encodes an image matrix to a stream or a file with GDI+. The matrix is first rendered to a
 * temporary bitmap through TryCreateBitmap. That bitmap is then saved in either the writer's
 * default format or a format passed with the call, and disposed afterwards.
 */
namespace Dalledor.Imaging.GdiPlus
{
	public class ImageMatrixBitmapWriter : IImageMatrixWriter<IImageMatrix, System.IO.Stream>, IImageMatrixWriter<IImageMatrix, string>
	{
		public static ImageMatrixBitmapWriter Instance { get; } = new ImageMatrixBitmapWriter();

		/// <summary>
		/// Format used by the two-argument Save overloads; it is BMP unless another format is
		/// passed to the constructor.
		/// </summary>
		public System.Drawing.Imaging.ImageFormat DefaultImageFormat { get; }

		public ImageMatrixBitmapWriter()
		{
			this.DefaultImageFormat = System.Drawing.Imaging.ImageFormat.Bmp;
		}

		public ImageMatrixBitmapWriter(System.Drawing.Imaging.ImageFormat defaultImageFormat)
		{
			Verify.Argument.IsNotNull(defaultImageFormat, nameof(defaultImageFormat));
			this.DefaultImageFormat = defaultImageFormat;
		}

		public void Save(IImageMatrix matrix, System.IO.Stream stream)
		{
			Verify.Argument.IsNotNull(matrix, nameof(matrix));
			Verify.Argument.IsNotNull(stream, nameof(stream));

			System.Drawing.Bitmap bitmap = matrix.TryCreateBitmap();
			// A null bitmap means the matrix is empty or could not be converted, so nothing can be
			// written.
			if (bitmap == null)
				throw new System.NotSupportedException();

			try
			{
				bitmap.Save(stream, this.DefaultImageFormat);
			}
			finally
			{
				bitmap.Dispose();
			}
		}

		public void Save(IImageMatrix matrix, string fileName)
		{
			Verify.Argument.IsNotNull(matrix, nameof(matrix));
			Verify.Argument.IsNeitherNullNorWhitespace(fileName, nameof(fileName));

			// FileMode.Create creates the file or truncates an existing one; other processes may
			// open it for reading while it is being written.
			using (var stream = new System.IO.FileStream(fileName, System.IO.FileMode.Create, System.IO.FileAccess.ReadWrite, System.IO.FileShare.Read))
				this.Save(matrix, stream);
		}

		public void Save(IImageMatrix matrix, System.IO.Stream stream, System.Drawing.Imaging.ImageFormat imageFormat)
		{
			Verify.Argument.IsNotNull(matrix, nameof(matrix));
			Verify.Argument.IsNotNull(stream, nameof(stream));
			Verify.Argument.IsNotNull(imageFormat, nameof(imageFormat));

			System.Drawing.Bitmap bitmap = matrix.TryCreateBitmap();
			if (bitmap == null)
				throw new System.NotSupportedException();

			try
			{
				bitmap.Save(stream, imageFormat);
			}
			finally
			{
				bitmap.Dispose();
			}
		}
	}
}
