/*
 * Mutable settings for ImageDataAllocator, with validation in the setters and static defaults; the
 * allocator takes a snapshot of them when it is built.
 */
using Dalledor.Framework;

namespace Dalledor.Imaging
{
    public class ImageDataAllocatorParameters
    {
        /// <summary>
        /// Each field starts from the matching static default in the constructor, so a fresh object
        /// is already valid.
        /// </summary>
        private IImageDataBufferAllocator _imageDataBufferAllocator;
        private int _align;
        private int _safetyPadding;
        private long _allocationLimit;
        private int _maxUnusedEntryAge;
        private int _maxUnusedEntriesCount;

        public ImageDataAllocatorParameters()
        {
            _imageDataBufferAllocator = DefaultImageDataBufferAllocator;
            _align = DefaultAlign;
            _safetyPadding = DefaultSafetyPadding;
            _allocationLimit = DefaultAllocationLimit;
            _maxUnusedEntryAge = DefaultMaxUnusedEntryAge;
            _maxUnusedEntriesCount = DefaultMaxUnusedEntriesCount;
        }

        [NotNull]
        public IImageDataBufferAllocator ImageDataBufferAllocator
        {
            get => _imageDataBufferAllocator;
            set
            {
                Verify.Argument.IsNotNull(value, "value");

                _imageDataBufferAllocator = value;
            }
        }

        [NotNull]
        public static IImageDataBufferAllocator DefaultImageDataBufferAllocator { get; } = ArrayImageDataBuffer.Allocator;

        /// <summary>
        /// Must be positive because the allocator divides by it when rounding pointers up and
        /// checks buffer alignment against it.
        /// </summary>
        public int Align
        {
            get => _align;
            set
            {
                Verify.Argument.IsPositive(value, "value");

                _align = value;
            }
        }

        public static int DefaultAlign { get; } = 32;

        /// <summary>
        /// Idle time in TickCount milliseconds before a pooled entry is dropped; 0 means returned
        /// entries are freed at once.
        /// </summary>
        public int MaxUnusedEntryAge
        {
            get => _maxUnusedEntryAge;
            set
            {
                Verify.Argument.IsNotNegative(value, "value");

                _maxUnusedEntryAge = value;
            }
        }

        public static int DefaultMaxUnusedEntryAge { get; } = 100;

        /// <summary>
        /// Cap on idle entries across all sizes; the default 0 means no cap.
        /// </summary>
        public int MaxUnusedEntriesCount
        {
            get => _maxUnusedEntriesCount;
            set
            {
                Verify.Argument.IsNotNegative(value, "value");

                _maxUnusedEntriesCount = value;
            }
        }

        public static int DefaultMaxUnusedEntriesCount { get; } = 0;

        /// <summary>
        /// Extra bytes added to every non-compressed buffer beyond the computed image size.
        /// </summary>
        public int SafetyPadding
        {
            get => _safetyPadding;
            set
            {
                Verify.Argument.IsNotNegative(value, "value");

                _safetyPadding = value;
            }
        }

        public static int DefaultSafetyPadding { get; } = 32;

        /// <summary>
        /// Upper bound on AllocatedMemory for one allocator; the default 0 means unlimited.
        /// </summary>
        public long AllocationLimit
        {
            get => _allocationLimit;
            set
            {
                Verify.Argument.IsNotNegative(value, "value");

                _allocationLimit = value;
            }
        }

        public static long DefaultAllocationLimit { get; } = 0;
    }
}
