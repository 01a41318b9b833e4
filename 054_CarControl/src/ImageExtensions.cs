/*
 * Loads pixel data into an image's matrix, choosing the matrix type from the data format, and
 * falls back to a shared empty matrix when there is nothing usable to load.
 */
using System;
using System.Drawing;
using Dalledor.Imaging;

using Dalledor.Verify;

namespace CarControl
{
    public static partial class ImageExtensions
    {
        /// <summary>
        /// A single instance shared by every image that has no usable data.
        /// </summary>
        private static readonly Matrix EmptyMatrix = new Matrix();

        /// <summary>
        /// Updates the matrix.
        /// </summary>
        /// <param name="image">The image.</param>
        /// <param name="imageData">The image data.</param>
        /// <exception cref="ArgumentNullException">The <paramref name="image"/> parameter is null</exception>
        public static void UpdateImage(this Dalledor.Imaging.Image image, ImageData imageData)
        {
            Argument.IsNotNull(image, "image");

            // Null data or a zero or negative width or height resolve to the empty matrix instead
            // of an error; only a null image throws.
            if (imageData == null || image.Width <= 0 || image.Height <= 0)
            {
                image.Matrix = EmptyMatrix;
                return;
            }

            // Y8 data goes into a plain Matrix and every other format into a ColorMatrix.
            if (imageData.Format == ImageDataFormat.Y8)
            {
                UpdateImage<Matrix>(image, imageData);
            }
            else
            {
                UpdateImage<ColorMatrix>(image, imageData);
            }
        }
    }
}
