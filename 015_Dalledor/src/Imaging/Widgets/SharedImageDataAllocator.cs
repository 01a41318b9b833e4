/*
 * Holds one allocator value source, created when the class is first used; GetReference points a
 * caller's Reference at it, so every caller shares that allocator.
 */
using Dalledor.Framework;

namespace Dalledor.Imaging.Widgets
{
    internal static class SharedImageDataAllocator
    {
        private static readonly IValueSource<IImageDataAllocator> _valueSource =
            ImageDataAllocator.CreateValueSource();

        public static void GetReference(Reference<IImageDataAllocator> reference)
        {
            reference.ReferenceValue(_valueSource);
        }
    }
}
