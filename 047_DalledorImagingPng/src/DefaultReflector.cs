/*
 * Converts between identical formats. The target gets an array-backed compressed-image buffer
 * sized from the source's width, height and first-plane stride, and bytes are copied over from the
 * source's first plane.
 */
namespace Dalledor.Imaging.Png;

internal sealed class DefaultReflector : BaseColorConverter
{
    public DefaultReflector(ImageDataFormat format)
        : base(format, format)
    {
    }

    protected unsafe override void ConvertCore(ImageData source, ImageData target)
    {
        var stride = source.Slice0.Stride;

        target.AllocateCompressedImageBuffer(ArrayImageDataBuffer.Allocator, source.Width, source.Height, stride);

        Library.CopyMemory((void*)source.Slice0.Pointer, (byte*)target.Slice0.Pointer, stride);
    }
}
