using System;
using System.Runtime.InteropServices;
using Dalledor.Imaging;
using Dalledor.Video.AVI;

namespace Dalledor.Video
{
    /// <summary>
    /// Writes 24-bit uncompressed frames without a palette, taking the pixels from a ColorMatrix.
    /// </summary>
    public sealed class AviRGB24FormatProvider : IAviFormatProvider
    {
        /// <summary>
        /// The Y8 provider uses the same "DIB " handler, so IsSupported tells the two apart by bit
        /// count.
        /// </summary>
        private readonly uint _fccHandler = FourCC.FromText("DIB ");

        public ImageDataFormat DataFormat
        {
            get { return ImageDataFormat.RGB24; }
        }
        public bool HasPalette
        {
            get { return false; }
        }
        public Type PreferredMatrixType
        {
            get { return typeof(ColorMatrix); }
        }

        /// <summary>
        /// The frame rate is dwRate / dwScale. For example, fps 25 gives 2,500,000 / 100,000 = 25,
        /// and 29.97 gives 2,997,000 / 100,000. Digits beyond five decimal places are dropped by
        /// the cast.
        /// </summary>
        public AVIAPI.AVISTREAMINFO CreateStreamInfo(Int32 width, Int32 height, Double fps)
        {
            return new AVIAPI.AVISTREAMINFO
            {
                fccType = FssType.streamtypeVIDEO, // тип потока
                fccHandler = _fccHandler,          // кодек
                dwCaps = 0,                        // соответствие флагам AVIFILEINFO.dwCaps
                wPriority = 0,                     // приоритет
                wLanguage = 0,                     // язык

                dwScale = 100000,                  // масштаб времени = 1/fps / 10000 * 10
                dwRate = (UInt32)(fps * 100000),   // скорость смены интервалов в секунде = fps * 10000 * 10
                dwStart = 0,                       // задержка воспроизведения
                dwLength = 0,                      // длина потока

                dwInitialFrames = 0,               // количество кадров смещения по отношению к аудиопотоку при интерливинге
                dwSuggestedBufferSize = 0,         // рекомендуемый размер буфера для чтения потока
                dwQuality = 10000,                 // качество кадра (-1 == по умолчанию)
                dwSampleSize = 0,                  // размер кадра при совпадении соответствующего флага AVIFILEINFO.dwCaps

                dwEditCount = 0,                   // увеличивается при редактировании
                dwFormatChangeCount = 0,           // увеличивается при изменении формата потока

                szName = new Char[64],             // имя потока

                rcFrame = new AVIAPI.RECT
                {
                    left = 0,
                    top = 0,
                    right = (UInt32)width,
                    bottom = (UInt32)height
                }
            };
        }

        public AVIAPI.BITMAPINFOHEADER CreateBIH(Int32 width, Int32 height)
        {
            var bih = new AVIAPI.BITMAPINFOHEADER();

            bih.biSize = (UInt32)Marshal.SizeOf(bih);
            bih.biBitCount = 24;
            bih.biPlanes = 1;
            bih.biHeight = height;
            bih.biWidth = width;
            // Rows are padded to a multiple of 4 bytes. For example, width 101 gives 303 bytes
            // padded to 304, so biSizeImage = height * 304.
            var stride = width * 3;
            stride += (4 - (stride % 4)) % 4;
            bih.biSizeImage = (UInt32)(height * stride);
            bih.biClrImportant = 0;
            bih.biClrUsed = 0;
            bih.biCompression = 0;
            bih.biXPelsPerMeter = 0;
            bih.biYPelsPerMeter = 0;

            return bih;
        }

        public IImageMatrix CreatePreferredMatrix()
        {
            return new ColorMatrix();
        }

        public bool IsSupported(AVIAPI.AVISTREAMINFO si, AVIAPI.BITMAPINFOHEADER bih)
        {
            // Also requires biCompression 0, meaning uncompressed RGB.
            return si.fccHandler == _fccHandler && bih.biBitCount == 24 && bih.biPlanes == 1 && bih.biCompression == 0;
        }

        public ImageData CreateImageData(IntPtr buffer, Int32 width, Int32 height, Int32 size)
        {
            // Rows are padded to 4 bytes and stored bottom-up, as CreateBIH declares: start at the
            // last row and walk upward.
            var stride = width * 3;
            stride += (4 - (stride % 4)) % 4;
            return new ImageData(new ImageDataSlice(buffer + stride * (height - 1), -stride), width, height, DataFormat);
        }

        public Byte[] GetFrameData(IImageMatrix matrix)
        {
            Verify.Argument.IsNotNull(matrix, "matrix");

            // The matrix must be a ColorMatrix, otherwise the cast throws InvalidCastException.
            var data = ((ColorMatrix)matrix).Data;

            var width = matrix.Width;
            var stride = width * 3;
            stride += (4 - (stride % 4)) % 4;
            var bytes = new Byte[stride * matrix.Height];
            var i = 0;
            // Rows are padded to 4 bytes and stored bottom-up, as CreateBIH declares; each pixel is
            // blue, green, red: the byte order of a 24-bit DIB and of ImageDataFormat.RGB24, which
            // the reader uses.
            for (var k = 0; k < data.Length; k++)
            {
                if (k % width == 0)
                    i = (matrix.Height - 1 - k / width) * stride;
                var p = data[k];
                bytes[i++] = p.B;
                bytes[i++] = p.G;
                bytes[i++] = p.R;
            }

            return bytes;
        }
    }
}
