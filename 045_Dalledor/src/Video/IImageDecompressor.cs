/*
 * Declares image decoding contracts: a provider wraps a stream in a disposable decompressor that
 * fills a ColorMatrix or Matrix, and a separate extractor tries reading an image timestamp.
 */
using System;
using System.IO;
using Dalledor.Imaging;

namespace Dalledor.Video
{
	internal interface IImageDecompressor : IDisposable
	{
		void FillMatrix(ColorMatrix colorMatrix);
		void FillMatrix(Matrix matrix);
	}

	internal interface IImageDecompressorProvider
	{
		#region Public Methods

		IImageDecompressor CreateDecompressor(Stream stream);

		#endregion Public Methods
	}

	internal interface IImageTimestampExtractor
	{
		#region Public Methods

		bool TryGetImageTimestamp(Stream imageStream, out DateTimeOffset timestamp);

		#endregion Public Methods
	}
}
