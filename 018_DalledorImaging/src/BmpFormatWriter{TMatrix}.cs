/*
 * Saves an image matrix as BMP to a stream or a file. SaveCore asks the subclass for the row
 * padding count and writes the file and info headers the subclass builds, then an optional palette
 * and the pixel data. It passes the same padding count to each step, so the header sizes match the
 * rows written. Subclasses supply the header contents and the pixel encoding.
 */
using System;
using System.IO;

namespace Dalledor.Imaging
{
    public abstract class BmpFormatWriter<TMatrix>
        : BmpFormatBase,
          IImageMatrixWriter<TMatrix, Stream>,
          IImageMatrixWriter<TMatrix, String>
        where TMatrix : class, IImageMatrix

    {
        protected const int PixelsPerMeter = 3780;

        protected BmpFormatWriter()
        {
        }

        protected abstract int GetAlignBytesCount(TMatrix matrix);

        protected abstract BITMAPFILEHEADER CreateFileHeader(TMatrix matrix, int alignBytes);

        protected abstract BITMAPINFOHEADER CreateInfoHeader(TMatrix matrix, int alignBytes);

        protected virtual void WritePalette(TMatrix matrix, Stream stream)
        {
        }

        protected abstract void WriteImageData(TMatrix matrix, Stream stream, int alignBytes);

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
        protected static void WriteAlignBytes(Stream stream, int align)
        {
            while(align > 0)
            {
                stream.WriteByte(0);
                align--;
            }
        }

        protected void SaveCore(TMatrix matrix, Stream stream)
        {
            int alignBytes = this.GetAlignBytesCount(matrix);
            // leaveOpen keeps the caller's stream usable, and disposing the writer flushes the
            // headers before WritePalette and WriteImageData write to the stream directly.
            using(BinaryWriter bw = new BinaryWriter(stream, System.Text.Encoding.UTF8, true))
            {
                CreateFileHeader(matrix, alignBytes).Write(bw);
                this.CreateInfoHeader(matrix, alignBytes).Write(bw);
            }
            this.WritePalette(matrix, stream);
            this.WriteImageData(matrix, stream, alignBytes);
        }

        public void Save(TMatrix matrix, Stream stream)
        {
            Verify.Argument.IsNotNull(matrix, nameof(matrix));
            Verify.Argument.IsNotNull(stream, nameof(stream));

            this.SaveCore(matrix, stream);
        }

        public void Save(TMatrix matrix, string fileName)
        {
            Verify.Argument.IsNotNull(matrix, nameof(matrix));
            Verify.Argument.IsNeitherNullNorWhitespace(fileName, nameof(fileName));

            // FileMode.Create replaces any existing file, and the stream is closed even if saving
            // throws.
            using (FileStream fs = new FileStream(fileName, FileMode.Create, FileAccess.Write, FileShare.Read))
            {
                this.SaveCore(matrix, fs);
            }
        }
    }
}
