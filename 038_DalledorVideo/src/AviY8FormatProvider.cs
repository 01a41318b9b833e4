using System;
using System.Runtime.InteropServices;

using Dalledor.Imaging;
using Dalledor.Video.AVI;

namespace Dalledor.Video
{
    /// <summary>
    /// Writes 8-bit grey frames. The helper appends a 256-entry grey palette after the header
    /// because HasPalette is true.
    /// </summary>
    public sealed class AviY8FormatProvider : IAviFormatProvider
    {
        private readonly uint _fccHandler = FourCC.FromText("DIB ");

        public Boolean HasPalette
        {
            get { return true; }
        }

        public ImageDataFormat DataFormat
        {
            get { return ImageDataFormat.Y8; }
        }
        public Type PreferredMatrixType
        {
            get { return typeof(Matrix); }
        }

        /// <summary>
        /// Same rate and scale scheme as the RGB24 provider. For example, fps 25 gives 2,500,000 /
        /// 100,000.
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
            bih.biBitCount = 8;
            bih.biPlanes = 1;

            // A negative height marks a top-down bitmap, meaning the first row in the buffer is
            // the top of the image.
            bih.biHeight = -height;
            bih.biWidth = width;
            var bpl = GetStride(width);

            bih.biSizeImage = (UInt32)(height * bpl);

            bih.biClrImportant = 0;
            // The helper writes one palette entry for each of these 256 colours.
            bih.biClrUsed = 256;

            bih.biCompression = 0;
            bih.biXPelsPerMeter = 0;
            bih.biYPelsPerMeter = 0;

            return bih;
        }

        public IImageMatrix CreatePreferredMatrix()
        {
            return new Matrix();
        }

        public bool IsSupported(AVIAPI.AVISTREAMINFO si, AVIAPI.BITMAPINFOHEADER bih)
        {
            // Distinguished from the RGB24 provider, which shares the handler, by the 8-bit depth.
            return si.fccHandler == _fccHandler && bih.biBitCount == 8 && bih.biPlanes == 1;
        }

        public ImageData CreateImageData(IntPtr buffer, Int32 width, Int32 height, Int32 size)
        {
            // Reads use the same padded row length as the header written by CreateBIH.
            var stride = GetStride(width);

            return new ImageData(new ImageDataSlice(buffer, stride), width, height, DataFormat);
        }

        public Byte[] GetFrameData(IImageMatrix matrix)
        {
            Verify.Argument.IsNotNull(matrix, "matrix");

            // The matrix's own Data array is returned without copying when its rows need no
            // padding; otherwise each row is padded to the stride that CreateBIH and
            // CreateImageData use. The matrix must be a Matrix, otherwise the cast throws.
            var m = (Matrix)matrix;
            var stride = GetStride(m.Width);
            if (stride == m.Width)
                return m.Data;
            var bytes = new Byte[stride * m.Height];
            for (var y = 0; y < m.Height; y++)
                Buffer.BlockCopy(m.Data, y * m.Width, bytes, y * stride, m.Width);
            return bytes;
        }

        /// <summary>
        /// Pads a row to a multiple of 4 bytes. For example, width 641 becomes 644, while 640 stays
        /// 640 because the outer % 4 turns a padding of 4 into 0.
        /// </summary>
        private static Int32 GetStride(Int32 width)
        {
            var stride = width;
            stride += (4 - (stride % 4)) % 4;
            return stride;
        }
    }
}
