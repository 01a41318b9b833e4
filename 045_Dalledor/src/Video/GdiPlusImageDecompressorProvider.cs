/*
 * Turns an encoded image stream into pixel matrices through GDI+. The provider decodes the stream
 * into a Bitmap and wraps it in a decompressor that fills a ColorMatrix or an Imaging.Matrix from
 * it with the shared GdiPlusMatrixReader. The decompressor owns the Bitmap and disposes it, while
 * the stream stays with the caller.
 */
using System.Drawing;
using System.IO;
using Dalledor.Imaging;
using Dalledor.Imaging.GdiPlus;

namespace Dalledor.Video
{
    internal sealed class GdiPlusImageDecompressorProvider : IImageDecompressorProvider
    {
        /// <inheritdoc cref="IImageDecompressorProvider.CreateDecompressor" />
        public IImageDecompressor CreateDecompressor(Stream stream)
        {
            Verify.Argument.IsNotNull(stream, nameof(stream));

            return GdiPlusImageDecompressor.Create(stream);
        }

        private sealed class GdiPlusImageDecompressor :
            IImageDecompressor
        {
            public static GdiPlusImageDecompressor Create(Stream stream)
            {
                // GDI+ may keep reading from the stream while the Bitmap lives, so the caller
                // should keep the stream open until the decompressor is disposed.
                return new GdiPlusImageDecompressor(new Bitmap(stream));
            }

            public GdiPlusImageDecompressor(Bitmap bitmap)
            {
                Bitmap = bitmap;
            }

            public Bitmap Bitmap { get; }

            public void FillMatrix(ColorMatrix colorMatrix)
            {
                colorMatrix.Load(GdiPlusMatrixReader.Instance, Bitmap);
            }

            public void FillMatrix(Imaging.Matrix matrix)
            {
                matrix.Load(GdiPlusMatrixReader.Instance, Bitmap);
            }

            public void Dispose()
            {
                Bitmap.Dispose();
            }
        }
    }
}
