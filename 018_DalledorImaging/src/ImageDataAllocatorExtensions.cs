/*
 * Allocates an image with the same format and size as an existing one, and can fill it with a copy
 * of the source pixels.
 */
using Dalledor.Framework;

namespace Dalledor.Imaging
{
    public static class ImageDataAllocatorExtensions
    {
        public static bool TryAllocateCompatible([NotNull] this IImageDataAllocator allocator, [NotNull] ImageData imageData, [NotNull] Reference<ImageData> reference, bool copyData = false)
        {
            Verify.Argument.IsNotNull(allocator, "allocator");
            Verify.Argument.IsNotNull(imageData, "imageData");
            Verify.Argument.IsNotNull(reference, "reference");

            if (!allocator.TryAllocate(reference, imageData.Format, imageData.Width, imageData.Height))
            {
                return false;
            }

            // If the conversion throws, the new image is released from the reference before
            // rethrowing, so the caller is not left holding a half-filled image.
            if (copyData)
            {
                try
                {
                    ColorSpaceConverter.Convert(imageData, reference.Value);
                }
                catch
                {
                    reference.UnreferenceValue();
                    throw;
                }
            }

            return true;
        }
    }
}
