/*
 * Declares conversion from SourceFormat to TargetFormat, carried between ImageData buffers and
 * IImageMatrix objects in each pairing: ImageData to ImageData, matrix to matrix, ImageData into a
 * matrix and matrix into ImageData.
 */
using System;
using Dalledor.Primitives;

namespace Dalledor.Imaging
{
    /// <summary>
    /// Interface for color converter
    /// </summary>
    public interface IColorConverter
    {
        /// <summary>
        /// The linear process conversion form
        /// </summary>
        ImageDataFormat SourceFormat { get; }
        /// <summary>
        /// The linear process conversion to
        /// </summary>
        ImageDataFormat TargetFormat { get; }

        void Convert(ImageData source, ImageData target);

        void ConvertMatrix(IImageMatrix source, IImageMatrix target);
        /// <summary>
        /// Following IMatrix.CopyTo, srcRect bounds the region read from source, and targetX,
        /// targetY give where it lands in target.
        /// </summary>
        void ConvertMatrix(IImageMatrix source, Rectangle srcRect, IImageMatrix target);
        void ConvertMatrix(IImageMatrix source, IImageMatrix target, int targetX, int targetY);
        void ConvertMatrix(IImageMatrix source, Rectangle srcRect, IImageMatrix target, int targetX, int targetY);

        /// <summary>
        /// Both ImageData-to-matrix forms take the whole source, with no srcRect.
        /// </summary>
        void ConvertToMatrix(ImageData source, IImageMatrix target);
        void ConvertToMatrix(ImageData source, IImageMatrix target, int targetX, int targetY);

        void ConvertFromMatrix(IImageMatrix source, ImageData target);
        void ConvertFromMatrix(IImageMatrix source, Rectangle srcRect, ImageData target);
    }
}
