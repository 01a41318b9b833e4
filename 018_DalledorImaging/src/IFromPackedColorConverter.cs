/*
 * Adds conversion from packed pixel memory, given either as an unmanaged pointer or as a managed
 * Array plus a row stride, into ImageData or an IImageMatrix.
 */
using System;

namespace Dalledor.Imaging
{
    /// <summary>
    /// Interface for color space conversions
    /// </summary>
    public interface IFromPackedColorConverter : IColorConverter
    {

        /// <summary>
        /// Takes no width or height, so target is the only argument here that can carry the
        /// dimensions.
        /// </summary>
        void Convert(IntPtr source, int sourceStride, ImageData target);

        void ConvertToMatrix(IntPtr source, int sourceStride, int width, int height, IImageMatrix target);
        /// <summary>
        /// sourceOffset gives where reading starts within the array; the other Array overloads take
        /// no offset.
        /// </summary>
        void ConvertToMatrix(Array source, int sourceOffset, int sourceStride, int width, int height, IImageMatrix target);
        /// <summary>
        /// targetX and targetY place the converted pixels inside target.
        /// </summary>
        void ConvertToMatrix(Array source, int sourceOffset, int sourceStride, int width, int height, IImageMatrix target, int targetX, int targetY);
        void ConvertToMatrix(Array source, int sourceStride, int width, int height, IImageMatrix target, int targetX, int targetY);
        void ConvertToMatrix(Array source, int sourceStride, int width, int height, IImageMatrix target);
        void ConvertToMatrix(IntPtr source, int sourceStride, int width, int height, IImageMatrix target, int targetX, int targetY);
    }
}
