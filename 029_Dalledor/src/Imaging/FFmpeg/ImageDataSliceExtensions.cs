/*
 * Wraps an ImageDataSlice's pointer and stride in a ColorPlaneBuffer and asks for this one-line
 * conversion to be inlined.
 */
using Dalledor.FFmpeg;
using System.Runtime.CompilerServices;

#nullable enable

namespace Dalledor.Imaging.FFmpeg
{
    public static class ImageDataSliceExtensions
    {
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static ColorPlaneBuffer ToColorPlaneBuffer(this ImageDataSlice slice)
            => new ColorPlaneBuffer(slice.Pointer, slice.Stride);
    }
}
