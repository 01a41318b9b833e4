/*
 * Immutable holder for encoded image bytes with their format name and pixel size; the constructor
 * checks for a blank format, null data and negative dimensions.
 */
using Dalledor;

namespace CarControl.Imaging
{
    public sealed class CompressedImage
    {
        [NotNull]
        public string Format { get; }

        [NotNull]
        public byte[] ImageData { get; }

        public int Width { get; }

        public int Height { get; }

        public CompressedImage(string format, byte[] imageData, int width, int height)
        {
            Verify.Argument.IsNeitherNullNorWhitespace(format, nameof(format));
            Verify.Argument.IsNotNull(imageData, nameof(imageData));
            Verify.Argument.IsNotNegative(width, nameof(width));
            Verify.Argument.IsNotNegative(height, nameof(height));

            Format = format;
            // The caller's array is kept, not copied, so later writes to it change this image's
            // data.
            ImageData = imageData;
            Width = width;
            Height = height;
        }
    }
}
