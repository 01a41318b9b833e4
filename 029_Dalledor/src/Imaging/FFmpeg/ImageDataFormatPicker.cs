/*
 * Supplies IImageDataFormatPicker implementations. Default delegates to
 * Utility.PickImageDataFormat, and Single builds a picker that answers every call with one fixed
 * ImageDataFormat and PixelFormat pair. Both Single overloads confirm that the requested format
 * has a counterpart on the other side before creating the picker, and throw ArgumentException
 * otherwise.
 */
using Dalledor.FFmpeg;
using Dalledor.Verify;
using System;

namespace Dalledor.Imaging.FFmpeg
{
    public abstract class ImageDataFormatPicker : IImageDataFormatPicker
    {
        /// <summary>
        /// One shared instance created when the type is initialized. The class it holds keeps no
        /// state.
        /// </summary>
        public static IImageDataFormatPicker Default { get; } = new DefaultImageDataFormatPicker();

        public abstract ImageDataFormat PickImageDataFormat(ref PixelFormat pixelFormat);

        /// <summary>
        /// Throws ArgumentException when the pixel format has no ImageDataFormat counterpart, so no
        /// picker is created for it.
        /// </summary>
        public static IImageDataFormatPicker Single(PixelFormat pixelFormat)
        {
            var imageDataFormat = pixelFormat.TryConvertToImageDataFormat() ?? throw new ArgumentException($"Unable to find corresponding {nameof(ImageDataFormat)}.", nameof(pixelFormat));
            return new SingleImageDataFormatPicker(imageDataFormat, pixelFormat);
        }

        /// <summary>
        /// Example: Y8 maps to Gray8 and yields a picker for that pair, while a format outside the
        /// mapping gives None and throws.
        /// </summary>
        public static IImageDataFormatPicker Single(ImageDataFormat imageDataFormat)
        {
            Argument.IsNotNull(imageDataFormat, nameof(imageDataFormat));

            var pixelFormat = imageDataFormat.TryConvertToPixelFormat();
            if (pixelFormat == PixelFormat.None)
                throw new ArgumentException($"Unable to find corresponding {nameof(PixelFormat)}.", nameof(pixelFormat));

            return new SingleImageDataFormatPicker(imageDataFormat, pixelFormat);
        }

        private sealed class DefaultImageDataFormatPicker : IImageDataFormatPicker
        {
            public ImageDataFormat PickImageDataFormat(ref PixelFormat pixelFormat)
                => Utility.PickImageDataFormat(ref pixelFormat);
        }

        private sealed class SingleImageDataFormatPicker : IImageDataFormatPicker
        {
            public SingleImageDataFormatPicker(ImageDataFormat imageDataFormat, PixelFormat pixelFormat)
            {
                ImageDataFormat = imageDataFormat;
                PixelFormat = pixelFormat;
            }

            private ImageDataFormat ImageDataFormat { get; }

            private PixelFormat PixelFormat { get; }

            /// <summary>
            /// Ignores the incoming pixelFormat and overwrites it with the fixed one, so the caller
            /// gets the same pair on every call.
            /// </summary>
            public ImageDataFormat PickImageDataFormat(ref PixelFormat pixelFormat)
            {
                pixelFormat = PixelFormat;
                return ImageDataFormat;
            }
        }
    }
}
