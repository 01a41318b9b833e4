/*
 * Writes a ColorMatrix as an uncompressed 24-bit BMP with no color table. The align byte count
 * from GetAlignBytesCount is passed to both header builders and to WriteImageData. The sizes in
 * both headers assume that each row takes exactly width * 3 + alignBytes bytes, so all of them
 * must get the same value. Rows are written bottom row first, to match the positive biHeight.
 */
using System.IO;
using System.Runtime.InteropServices;

namespace Dalledor.Imaging
{
    /// <summary>
    /// Represents a BMP format writer for <see cref="ColorMatrix"/>.
    /// </summary>
    public sealed class ColorMatrixBmpWriter : BmpFormatWriter<ColorMatrix>
    {
        //===============================================
        // CONSTRUCTORS
        //===============================================
        #region (constructors)

        /// <summary>
        /// Initializes a new instance of the <see cref="ColorMatrixBmpWriter"/>
        /// class with specified arguments.
        /// </summary>
        public ColorMatrixBmpWriter() : base() {
        }

        #endregion

        //===============================================
        // PROPERTIES
        //===============================================
        #region (properties)

        /// <summary>
        /// Gets the instance of the <see cref="ColorMatrixBmpWriter"/> class.
        /// </summary>
        public static ColorMatrixBmpWriter Instance { get; } = new ColorMatrixBmpWriter();

        #endregion

        //===============================================
        // METHODS
        //===============================================
        #region (methods)
#pragma warning disable CA1062 // Validate arguments of public methods

        /// <inheritdoc cref="BmpFormatWriter{T}.GetAlignBytesCount(T)"/>
        protected override int GetAlignBytesCount(ColorMatrix matrix)
        {
            // Gets the padding that a 24-bit row of this width needs. WriteImageData adds that
            // many bytes after every row.
            return ImagingUtility.GetAlignBytesCount(matrix.Width, 24);
        }

        /// <inheritdoc cref="BmpFormatWriter{T}.CreateFileHeader(T, int)"/>
        protected override BmpFormatBase.BITMAPFILEHEADER CreateFileHeader(ColorMatrix matrix, int alignBytes)
        {
            // Pixel data starts right after the two headers, because a 24-bit image stores no
            // palette.
            int sizeofHeaders = Marshal.SizeOf(typeof(BmpFormatBase.BITMAPFILEHEADER)) +
                                Marshal.SizeOf(typeof(BmpFormatBase.BITMAPINFOHEADER));
            // bfSize counts the headers plus all padded rows. For width 5, height 2 and 1 align
            // byte, that is the header size + 16 * 2 = header size + 32.
            return new BmpFormatBase.BITMAPFILEHEADER
            {
                bfType    = BmpFormatBase.BITMAPFILEHEADER.BMP_MAGIC_COOKIE,
                bfSize    = sizeofHeaders + ((matrix.Width * 3 + alignBytes) * matrix.Height),
                bfOffBits = sizeofHeaders
            };
        }

        /// <inheritdoc cref="BmpFormatWriter{T}.CreateInfoHeader(T, int)"/>
        protected override BmpFormatBase.BITMAPINFOHEADER CreateInfoHeader(ColorMatrix matrix, int alignBytes)
        {
            return new BmpFormatBase.BITMAPINFOHEADER
            {
                biSize          = (uint) Marshal.SizeOf(typeof(BmpFormatBase.BITMAPINFOHEADER)),
                biWidth         = matrix.Width,
                biHeight        = matrix.Height,
                biPlanes        = 1,
                biBitCount      = 24,
                biCompression   = BmpFormatBase.DibCompression.RGB,
                biSizeImage     = (uint) ((matrix.Width * 3 + alignBytes) * matrix.Height),
                biXPelsPerMeter = PixelsPerMeter,
                biYPelsPerMeter = PixelsPerMeter,
                biClrUsed       = 0,
                biClrImportant  = 0
            };
        }

        /// <inheritdoc cref="BmpFormatWriter{T}.WriteImageData(T, Stream, int)"/>
        protected override void WriteImageData(ColorMatrix matrix, Stream stream, int alignBytes)
        {
            // An empty matrix writes no pixel bytes.
            if (matrix.IsEmpty)
            {
                return;
            }

            var array = matrix.Data;
            int width = matrix.Width;

            // A positive height in a BMP means rows are stored bottom-up, so the loop starts at
            // the last matrix row. For width 4 and height 3, rowBegin goes 8, 4, 0.
            for (int rowBegin = (matrix.Height - 1) * width; rowBegin >= 0; rowBegin -= width)
            {
                // Сохраняем строку матрицы.
                for (int i = rowBegin, iEnd = i + width; i < iEnd; i++)
                {
                    var color = array[i];
                    // BMP stores each 24-bit pixel with its bytes in blue, green, red order.
                    stream.WriteByte(color.B);
                    stream.WriteByte(color.G);
                    stream.WriteByte(color.R);
                }

                // Сохраняем байты выравнивания.
                WriteAlignBytes(stream, alignBytes);
            }
        }

#pragma warning restore CA1062 // Validate arguments of public methods
        #endregion
    }
}
