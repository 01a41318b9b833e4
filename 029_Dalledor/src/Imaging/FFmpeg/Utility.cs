/*
 * Chooses an ImageDataFormat for a pixel format, falling back to BGR24 when no mapping exists.
 */
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;
using Dalledor.FFmpeg;
using Dalledor.Framework;

namespace Dalledor.Imaging.FFmpeg
{
    internal static class Utility
    {
        public static ImageDataFormat PickImageDataFormat(ref PixelFormat pixelFormat)
        {
            ImageDataFormat? format = pixelFormat.TryConvertToImageDataFormat();

            if (format is null)
            {
                // The caller's pixel format is rewritten to Bgr24, telling it that a conversion to
                // BGR24 is needed; mapped formats leave it unchanged.
                pixelFormat = PixelFormat.Bgr24;

                format = ImageDataFormat.BGR24;
            }

            return format;
        }
    }
}
