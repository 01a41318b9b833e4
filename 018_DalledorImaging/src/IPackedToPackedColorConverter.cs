/*
 * Joins packed input with packed output, so raw pixel memory converts straight into raw pixel
 * memory; width and height are passed explicitly because neither side carries them.
 */
using System;
using Dalledor.Primitives;

namespace Dalledor.Imaging
{
    /// <summary>
    /// Interface for color convertion with advanced parameterization
    /// </summary>
    public interface IPackedToPackedColorConverter : IFromPackedColorConverter, IToPackedColorConverter
    {

        /// <summary>
        /// Same parameter list as PackedToPackedConversionDelegate.
        /// </summary>
        void Convert(IntPtr source, int sourceStride, IntPtr target, int targetStride, int width, int height);
        void Convert(Array source, int sourceStride, Array target, int targetStride, int width, int height);
        void Convert(Array source, int sourceOffset, int sourceStride, Array target, int targetOffset, int targetStride, int width, int height);
    }
}
