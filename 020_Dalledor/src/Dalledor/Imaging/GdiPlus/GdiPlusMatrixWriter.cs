using System;
using Dalledor.Verify;

namespace Dalledor.Imaging.GdiPlus
{
	/// <summary>
	/// Represents image matrix writer using GDI+.
	/// </summary>
	public class GdiPlusMatrixWriter : IImageMatrixWriter<IImageMatrix, string>, IImageMatrixWriter<IImageMatrix, System.IO.Stream>
	{
		/// <summary>
		/// Gets singleton instance of <see cref="GdiPlusMatrixWriter "/>.
		/// </summary>
		[NotNull]
		public static GdiPlusMatrixWriter Instance { get; } = new GdiPlusMatrixWriter();

		/// <summary>
		/// Default <see cref="System.Drawing.Imaging.ImageFormat"/> for saving. <see cref="System.Drawing.Imaging.ImageFormat.Bmp"/>.
		/// </summary>
		[NotNull]
		public System.Drawing.Imaging.ImageFormat DefaultImageFormat { get; } = System.Drawing.Imaging.ImageFormat.Bmp;

		/// <summary>
		/// Initializes a new instance of <see cref="GdiPlusMatrixWriter"/>.
		/// </summary>
		public GdiPlusMatrixWriter() { }
		/// <summary>
		/// Initializes a new instance of <see cref="GdiPlusMatrixWriter"/>.
		/// </summary>
		public GdiPlusMatrixWriter(System.Drawing.Imaging.ImageFormat defaultImageFormat)
		{
			// The default format is fixed at construction; Save without a format always uses it.
			Argument.IsNotNull(defaultImageFormat, "defaultImageFormat");

			this.DefaultImageFormat = defaultImageFormat;
		}

		/// <summary>
		/// Saves image of specified matrix to file.
		/// </summary>
		/// <param name="matrix">Source matrix.</param>
		/// <param name="fileName">Destination file name.</param>
		/// <exception cref="System.ArgumentNullException"><paramref name="matrix"/> is <see langword="null"/>.</exception>
		/// <exception cref="System.ArgumentNullException"><paramref name="fileName"/> is <see langword="null"/> or empty string.</exception>
		public void Save(IImageMatrix matrix, string fileName)
		{
			Argument.IsNotNull(matrix, "matrix");
			Argument.IsNeitherNullNorWhitespace(fileName, "fileName");

			// FileMode.Create truncates an existing file; other readers are allowed while it is
			// written.
			using (var stream = new System.IO.FileStream(fileName, System.IO.FileMode.Create, System.IO.FileAccess.ReadWrite, System.IO.FileShare.Read))
				Save(matrix, stream);
		}

		/// <summary>
		/// Saves image of specified matrix to the stream.
		/// </summary>
		/// <param name="matrix">Source matrix.</param>
		/// <param name="stream">Destination stream.</param>
		/// <exception cref="System.ArgumentNullException"><paramref name="matrix"/> is <see langword="null"/>.</exception>
		/// <exception cref="System.ArgumentNullException"><paramref name="stream"/> is <see langword="null"/>.</exception>
		public void Save(IImageMatrix matrix, System.IO.Stream stream)
		{
			Argument.IsNotNull(matrix, "matrix");
			Argument.IsNotNull(stream, "stream");

			// Returns null for an empty matrix, which is reported as NotSupportedException.
			using (var bitmap = matrix.TryCreateBitmap())
			{
				if (bitmap == null)
					throw new NotSupportedException();

				bitmap.Save(stream, this.DefaultImageFormat);
			}
		}

		/// <summary>
		/// Saves image of specified matrix to file.
		/// </summary>
		/// <param name="matrix">Source matrix.</param>
		/// <param name="stream">Destination stream.</param>
		/// <param name="imageFormat"><see cref="System.Drawing.Imaging.ImageFormat"/> for destination file.</param>
		/// <exception cref="System.ArgumentNullException"><paramref name="matrix"/> is <see langword="null"/>.</exception>
		/// <exception cref="System.ArgumentNullException"><paramref name="stream"/> is <see langword="null"/>.</exception>
		/// <exception cref="System.ArgumentNullException"><paramref name="imageFormat"/> is <see langword="null"/>.</exception>
		public void Save(IImageMatrix matrix, System.IO.Stream stream, System.Drawing.Imaging.ImageFormat imageFormat)
		{
			Argument.IsNotNull(matrix, "matrix");
			Argument.IsNotNull(stream, "stream");
			Argument.IsNotNull(imageFormat, "imageFormat");

			using (var bitmap = matrix.TryCreateBitmap())
			{
				if (bitmap == null)
					throw new NotSupportedException();

				bitmap.Save(stream, imageFormat);
			}
		}
	} // GdiPlusMatrixWriter
} // Dalledor.Imaging.GdiPlus
