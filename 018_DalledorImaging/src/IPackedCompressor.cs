/*
 * Joins the packed-input conversions with CompressionParameters, adding parameterized forms that
 * read a pointer or an Array into ImageData or a matrix.
 */
using System;
using Dalledor.Primitives;

namespace Dalledor.Imaging
{
    public interface IPackedCompressor : ICompressor, IColorConverter, IFromPackedColorConverter
    {
        void Convert(IntPtr source, int sourceStride, ImageData target, CompressionParameters cparams);
        void ConvertToMatrix(IntPtr source, int sourceStride, int width, int height, IImageMatrix target, CompressionParameters cparams);
        /// <summary>
        /// Unlike the parameterless packed set, none of these overloads takes targetX and targetY.
        /// </summary>
        void ConvertToMatrix(Array source, int sourceOffset, int sourceStride, int width, int height, IImageMatrix target, CompressionParameters cparams);
        void ConvertToMatrix(Array source, int sourceStride, int width, int height, IImageMatrix target, CompressionParameters cparams);
    }
}
