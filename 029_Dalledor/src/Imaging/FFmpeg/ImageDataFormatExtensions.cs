/*
 * Maps an ImageDataFormat to the matching FFmpeg PixelFormat, returning PixelFormat.None instead
 * of throwing when there is no match. The converter extensions and the format picker treat None as
 * the failure signal and raise their own exceptions.
 */
using Dalledor.FFmpeg;
using Dalledor.Verify;

namespace Dalledor.Imaging.FFmpeg
{
    public static class ImageDataFormatExtensions
    {
        /// <summary>
        /// Formats are compared one by one with ==, and the first match returns. For example, YUY2
        /// reaches the last test and yields Yuyv422, while any format not listed falls through to
        /// None.
        /// </summary>
        public static PixelFormat TryConvertToPixelFormat(this ImageDataFormat imageDataFormat)
        {
            if (imageDataFormat == ImageDataFormat.Y8)
                return PixelFormat.Gray8;

            if (imageDataFormat == ImageDataFormat.BGR24)
                return PixelFormat.Bgr24;

            // BGRX32 maps to Bgra, so its padding byte sits in the alpha position of the FFmpeg
            // format.
            if (imageDataFormat == ImageDataFormat.BGRX32)
                return PixelFormat.Bgra;

            if (imageDataFormat == ImageDataFormat.YUV420P)
                return PixelFormat.Yuv420p;

            if (imageDataFormat == ImageDataFormat.YUV422P)
                return PixelFormat.Yuv422p;

            if (imageDataFormat == ImageDataFormat.YUV444P)
                return PixelFormat.Yuv444p;

            if (imageDataFormat == ImageDataFormat.YUV410P)
                return PixelFormat.Yuv410p;

            if (imageDataFormat == ImageDataFormat.YUV411P)
                return PixelFormat.Yuv411p;

            if (imageDataFormat == ImageDataFormat.NV12)
                return PixelFormat.Nv12;

            if (imageDataFormat == ImageDataFormat.NV21)
                return PixelFormat.Nv21;

            if (imageDataFormat == ImageDataFormat.UYVY)
                return PixelFormat.Uyvy422;

            if (imageDataFormat == ImageDataFormat.Y411)
                return PixelFormat.Uyyvyy411;

            if (imageDataFormat == ImageDataFormat.YUY2)
                return PixelFormat.Yuyv422;

            return PixelFormat.None;
        }
    }
}
