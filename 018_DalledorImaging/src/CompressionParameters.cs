/*
 * Base for format-specific compression settings: each subclass names its target format, and every
 * instance carries a buffer allocator that defaults to ArrayImageDataBuffer.Allocator.
 */
using System;

namespace Dalledor.Imaging
{
    [Serializable]
    public abstract class CompressionParameters
    {
        [NonSerialized] private IImageDataBufferAllocator _allocator = ArrayImageDataBuffer.Allocator;

        public IImageDataBufferAllocator ImageDataBufferAllocator
        {
            get => _allocator;

            set => _allocator = value;
        }

        public abstract ImageDataFormat CompressionFormat { get; }
    }
}
