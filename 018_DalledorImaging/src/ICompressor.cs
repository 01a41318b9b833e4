/*
 * Adds CompressionParameters to the inherited conversions so each call can carry its own settings,
 * while the parameterless IColorConverter overloads stay part of the same contract.
 */
using Dalledor.Primitives;
using System;

namespace Dalledor.Imaging
{
    /// <summary>
    /// Interface for color convertion with advanced parameterization
    /// </summary>
    public interface ICompressor : IColorConverter
    {
        void Convert(ImageData source, ImageData target, CompressionParameters cparams);

        /// <summary>
        /// No parameterized overload takes targetX and targetY, so target offsets exist only in the
        /// inherited forms.
        /// </summary>
        void ConvertMatrix(IImageMatrix source, IImageMatrix target, CompressionParameters cparams);
        void ConvertMatrix(IImageMatrix source, Rectangle srcRect, IImageMatrix target, CompressionParameters cparams);
        void ConvertToMatrix(ImageData source, IImageMatrix target, CompressionParameters cparams);

        void ConvertFromMatrix(IImageMatrix source, ImageData target, CompressionParameters cparams);
        void ConvertFromMatrix(IImageMatrix source, Rectangle srcRect, ImageData target, CompressionParameters cparams);
    }
}
