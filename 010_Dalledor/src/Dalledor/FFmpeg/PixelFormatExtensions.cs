/*
 * Resolves a PixelFormat value to its descriptor through the library-wide descriptor table.
 */
namespace Dalledor.FFmpeg;

public static class PixelFormatExtensions
{
    public static PixelFormatDescriptor GetDescriptor(this PixelFormat pixelFormat)
        => Library.PixelFormatDescriptors.TryFind(pixelFormat);
}
