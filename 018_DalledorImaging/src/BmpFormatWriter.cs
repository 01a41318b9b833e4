/*
 * Writes a BMP in a fixed order: file header, info header, optional palette, then pixel data. The
 * padding count is computed once and passed to both header factories and the data writer, so the
 * sizes agree.
 */
namespace Dalledor.Imaging {

	using System.IO;
	using System.Text;

	internal abstract class BmpFormatWriter {

		protected const int PixelsPerMeter = 3780; // ~96dpi

		protected abstract int GetAlignBytesCount();
		protected abstract Native.BITMAPFILEHEADER CreateFileHeader(int alignBytes);
		protected abstract Native.BITMAPINFOHEADER CreateInfoHeader(int alignBytes);
		protected abstract void WriteImageData(Stream stream, int alignBytes);

		protected BmpFormatWriter() {}

		protected virtual void WritePalette(Stream stream) {}

		public void Write(Stream stream) {
			Verify.Argument.IsNotNull(stream, "stream");
			Verify.Argument.IsTrue(stream.CanWrite, "stream", "Stream must be writeable.");

			int alignBytes = GetAlignBytesCount();

			// Disposing the writer leaves the stream open and flushes the headers before the
			// palette and data go straight to the stream.
			using (BinaryWriter bw = new BinaryWriter(stream, Encoding.UTF8, true)) {
				CreateFileHeader(alignBytes).Write(bw);
				CreateInfoHeader(alignBytes).Write(bw);
			}

			WritePalette(stream);
			WriteImageData(stream, alignBytes);
		}

	}

}
