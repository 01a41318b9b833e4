/*
 * Color converter whose source and target formats are the same. It allocates a target buffer with
 * the source's width, height and row stride, then copies stride bytes from source slice 0 into it.
 */
namespace Dalledor.Imaging.Jpeg
{
    internal sealed class DefaultReflector : BaseColorConverter
    {
        public DefaultReflector(ImageDataFormat format) : base(format, format)
        {
        }

        protected override unsafe void ConvertCore(ImageData source, ImageData target)
        {
            var stride = source.Slice0.Stride;
            target.AllocateCompressedImageBuffer(ArrayImageDataBuffer.Allocator, source.Width, source.Height, stride);

            Library.CopyMemory((void*)source.Slice0.Pointer, (byte*)target.Slice0.Pointer, stride);
        }
    }
}
