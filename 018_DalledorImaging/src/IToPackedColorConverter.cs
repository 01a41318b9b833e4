/*
 * Adds the reverse direction: writes ImageData or an IImageMatrix, whole or limited to srcRect,
 * into caller-supplied packed memory, given as a pointer or an Array with the target row stride.
 */
using System;
using Dalledor.Primitives;

namespace Dalledor.Imaging
{
    /// <summary>
    /// Interface for color space conversions
    /// </summary>
    public interface IToPackedColorConverter : IColorConverter
    {
        /// <summary>
        /// The pointer carries no length and no size is passed, so the caller must size target for
        /// source's rows at targetStride.
        /// </summary>
        void Convert(ImageData source, IntPtr target, int targetStride);

        void ConvertFromMatrix(IImageMatrix source, IntPtr target, int targetStride);
        void ConvertFromMatrix(IImageMatrix source, Array target, int targetStride);
        /// <summary>
        /// targetOffset sets where writing starts within the array.
        /// </summary>
        void ConvertFromMatrix(IImageMatrix source, Array target, int targetOffset, int targetStride);
        void ConvertFromMatrix(IImageMatrix source, Rectangle srcRect, IntPtr target, int targetStride);
        void ConvertFromMatrix(IImageMatrix source, Rectangle srcRect, Array target, int targetStride);
        void ConvertFromMatrix(IImageMatrix source, Rectangle srcRect, Array target, int targetOffset, int targetStride);
    }
}
