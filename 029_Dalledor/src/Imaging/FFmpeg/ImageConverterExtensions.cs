/*
 * Adapts ImageData to an ImageConverter's pointer-based TryConvert overloads for image-to-image,
 * frame-to-image and image-to-frame conversion. Each overload validates its arguments and maps
 * each ImageData format to a PixelFormat, throwing ArgumentException when no mapping exists. It
 * then packs the ImageData's three slices into four-entry pointer and stride arrays on the stack.
 * The converter's own bool is returned unchanged, so an unmapped format throws while a conversion
 * the converter rejects comes back as false.
 */
using Dalledor.FFmpeg;
using Dalledor.Verify;
using System;
using System.Runtime.CompilerServices;

#nullable enable

namespace Dalledor.Imaging.FFmpeg
{
    public static class ImageConverterExtensions
    {
        /// <summary>
        /// Length of every pointer and stride array passed to the converter. ImageData exposes
        /// three slices, so the fourth entry is always null with stride 0.
        /// </summary>
        private const int NUM_IMAGE_DATA_POINTERS = 4;

        /// <summary>
        /// SkipLocalsInit leaves stackalloc memory unzeroed, which is why every array below lists
        /// all four elements explicitly, including the trailing null and 0.
        /// </summary>
        [SkipLocalsInit]
        public static unsafe bool TryConvert(this ImageConverter imageConverter, ImageData from, ImageData to)
        {
            Argument.IsNotNull(imageConverter, nameof(imageConverter));
            Argument.IsFalse(imageConverter.IsDisposed, nameof(imageConverter), "Specified ImageConverter is disposed.");
            Argument.IsNotNull(from, nameof(from));
            Argument.IsNotNull(to, nameof(to));

            // Both formats are mapped before either is checked. For example, a BGR24 source gives
            // Bgr24, while a format outside the mapping gives PixelFormat.None, and the matching
            // check below throws naming from or to.
            var fromPixelFormat = from.Format.TryConvertToPixelFormat();
            var toPixelFormat = to.Format.TryConvertToPixelFormat();

            if (fromPixelFormat == PixelFormat.None)
                throw new ArgumentException($"Unable to find corresponding {nameof(PixelFormat)}.", nameof(from));

            if (toPixelFormat == PixelFormat.None)
                throw new ArgumentException($"Unable to find corresponding {nameof(PixelFormat)}.", nameof(to));

            // Slice order fixes plane order: Slice0 goes to plane 0, Slice1 to plane 1 and Slice2
            // to plane 2. These arrays live on this method's stack, so their pointers are valid
            // only for the converter call below.
            var fromPointers = stackalloc byte*[NUM_IMAGE_DATA_POINTERS]
            {
                (byte*)from.Slice0.Pointer,
                (byte*)from.Slice1.Pointer,
                (byte*)from.Slice2.Pointer,
                null,
            };

            var fromStrides = stackalloc int[NUM_IMAGE_DATA_POINTERS]
            {
                from.Slice0.Stride,
                from.Slice1.Stride,
                from.Slice2.Stride,
                0,
            };

            var toPointers = stackalloc byte*[NUM_IMAGE_DATA_POINTERS]
            {
                (byte*)to.Slice0.Pointer,
                (byte*)to.Slice1.Pointer,
                (byte*)to.Slice2.Pointer,
                null,
            };

            var toStrides = stackalloc int[NUM_IMAGE_DATA_POINTERS]
            {
                to.Slice0.Stride,
                to.Slice1.Stride,
                to.Slice2.Stride,
                0,
            };

            // Source and target sizes are passed separately, each taken from its own ImageData.
            return imageConverter.TryConvert(fromPixelFormat, from.Width, from.Height, fromPointers, fromStrides, toPixelFormat, to.Width, to.Height, toPointers, toStrides);
        }

        [SkipLocalsInit]
        public static unsafe bool TryConvert(this ImageConverter imageConverter, VideoFrame from, ImageData to)
        {
            Argument.IsNotNull(imageConverter, nameof(imageConverter));
            Argument.IsFalse(imageConverter.IsDisposed, nameof(imageConverter), "Specified ImageConverter is disposed.");
            Argument.IsNotNull(from, nameof(from));
            Argument.IsNotNull(to, nameof(to));

            // Only the target needs mapping here. The source VideoFrame is passed to the converter
            // as it is, with its own format and planes.
            var toPixelFormat = to.Format.TryConvertToPixelFormat();

            if (toPixelFormat == PixelFormat.None)
                throw new ArgumentException($"Unable to find corresponding {nameof(PixelFormat)}.", nameof(to));

            var toPointers = stackalloc byte*[NUM_IMAGE_DATA_POINTERS]
            {
                (byte*)to.Slice0.Pointer,
                (byte*)to.Slice1.Pointer,
                (byte*)to.Slice2.Pointer,
                null,
            };

            var toStrides = stackalloc int[NUM_IMAGE_DATA_POINTERS]
            {
                to.Slice0.Stride,
                to.Slice1.Stride,
                to.Slice2.Stride,
                0,
            };

            return imageConverter.TryConvert(from, toPixelFormat, to.Width, to.Height, toPointers, toStrides);
        }

        [SkipLocalsInit]
        public static unsafe bool TryConvert(this ImageConverter imageConverter, ImageData from, VideoFrame to)
        {
            Argument.IsNotNull(imageConverter, nameof(imageConverter));
            Argument.IsFalse(imageConverter.IsDisposed, nameof(imageConverter), "Specified ImageConverter is disposed.");
            Argument.IsNotNull(from, nameof(from));
            Argument.IsNotNull(to, nameof(to));

            // Mirror of the previous overload: the ImageData is the source, and the VideoFrame is
            // handed over whole as the destination.
            var fromPixelFormat = from.Format.TryConvertToPixelFormat();

            if (fromPixelFormat == PixelFormat.None)
                throw new ArgumentException($"Unable to find corresponding {nameof(PixelFormat)}.", nameof(from));

            var fromPointers = stackalloc byte*[NUM_IMAGE_DATA_POINTERS]
            {
                (byte*)from.Slice0.Pointer,
                (byte*)from.Slice1.Pointer,
                (byte*)from.Slice2.Pointer,
                null,
            };

            var fromStrides = stackalloc int[NUM_IMAGE_DATA_POINTERS]
            {
                from.Slice0.Stride,
                from.Slice1.Stride,
                from.Slice2.Stride,
                0,
            };

            return imageConverter.TryConvert(fromPixelFormat, from.Width, from.Height, fromPointers, fromStrides, to);
        }
    }
}
