using System;
using Dalledor.Imaging;
using Dalledor.Video.AVI;

namespace Dalledor.Video
{
    /// <summary>
    /// Describes one uncompressed AVI pixel format: the stream and bitmap headers it is written
    /// with, how its frames are packed, and the matrix its frames are read into.
    /// </summary>
    public interface IAviFormatProvider
    {
        /// <summary>Gets the pixel format of the frames in the file.</summary>
        ImageDataFormat DataFormat { get; }

        /// <summary>Gets a value telling whether a palette follows the bitmap header.</summary>
        bool HasPalette { get; }

        /// <summary>Gets the matrix type the frames are best read into.</summary>
        Type PreferredMatrixType { get; }

        AVIAPI.AVISTREAMINFO CreateStreamInfo(Int32 width, Int32 height, Double fps);

        AVIAPI.BITMAPINFOHEADER CreateBIH(Int32 width, Int32 height);

        IImageMatrix CreatePreferredMatrix();

        /// <summary>Tells whether a stream with these headers is written in this format.</summary>
        bool IsSupported(AVIAPI.AVISTREAMINFO si, AVIAPI.BITMAPINFOHEADER bih);

        /// <summary>Wraps one frame read from the file.</summary>
        ImageData CreateImageData(IntPtr buffer, Int32 width, Int32 height, Int32 size);

        /// <summary>Packs a matrix into the bytes of one frame.</summary>
        Byte[] GetFrameData(IImageMatrix matrix);
    }
}
