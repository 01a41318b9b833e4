using Dalledor.Framework;

namespace Dalledor.Imaging
{
    /// <summary>
    /// Describes allocator of ImageData
    /// </summary>
    public interface IImageDataAllocator
    {
        /// <summary>
        /// Tries to allocate <see cref="ImageData"/> and return result
        /// </summary>
        /// <param name="imageDataReference"></param>
        /// <param name="format"></param>
        /// <param name="width">In pixels</param>
        /// <param name="height">In pixels</param>
        /// <returns></returns>
        bool TryAllocate(Reference<ImageData> imageDataReference,  ImageDataFormat format, int width, int height);
    }
}
