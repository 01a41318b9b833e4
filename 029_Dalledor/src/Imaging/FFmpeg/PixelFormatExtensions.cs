/*
 * Maps FFmpeg pixel formats to ImageDataFormat values, in a nullable form and a Try-pattern form.
 * The mapping is many-to-one: Bgr0 and Bgra both give BGRX32, and each Yuvj variant gives the same
 * format as its Yuv counterpart. Any format not listed yields null.
 */
using System.Diagnostics.CodeAnalysis;
using Dalledor.FFmpeg;

namespace Dalledor.Imaging.FFmpeg
{
    public static class PixelFormatExtensions
    {
        /// <summary>
        /// The discard arm returns null, so callers must treat null as "no direct representation"
        /// rather than as an error.
        /// </summary>
        public static ImageDataFormat? TryConvertToImageDataFormat(this PixelFormat pixelFormat) =>
            pixelFormat switch
            {
                PixelFormat.Y8 => ImageDataFormat.Y8,
                PixelFormat.Bgr24 => ImageDataFormat.BGR24,
                PixelFormat.Bgr0 => ImageDataFormat.BGRX32,
                PixelFormat.Bgra => ImageDataFormat.BGRX32,
                PixelFormat.Yuv420p => ImageDataFormat.YUV420P,
                PixelFormat.Yuv422p => ImageDataFormat.YUV422P,
                PixelFormat.Yuv444p => ImageDataFormat.YUV444P,
                PixelFormat.Yuv410p => ImageDataFormat.YUV410P,
                PixelFormat.Yuv411p => ImageDataFormat.YUV411P,
                PixelFormat.Yuvj420p => ImageDataFormat.YUV420P,
                PixelFormat.Yuvj422p => ImageDataFormat.YUV422P,
                PixelFormat.Yuvj444p => ImageDataFormat.YUV444P,
                PixelFormat.Nv12 => ImageDataFormat.NV12,
                PixelFormat.Nv21 => ImageDataFormat.NV21,
                PixelFormat.Uyvy422 => ImageDataFormat.UYVY,
                PixelFormat.Uyyvyy411 => ImageDataFormat.Y411,
                PixelFormat.Yuyv422 => ImageDataFormat.YUY2,

                _ => null
            };

        /// <summary>
        /// A wrapper over the nullable form; format is non-null exactly when true is returned.
        /// </summary>
        public static bool TryConvertToImageDataFormat(this PixelFormat pixelFormat,
                                                       [MaybeNullWhen(false)] out ImageDataFormat format)
        {
            format = pixelFormat.TryConvertToImageDataFormat();

            return format is not null;
        }
    }
}
