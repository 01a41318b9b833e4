using System;
using Marshal = System.Runtime.InteropServices.Marshal;
using Dalledor.Framework;
namespace Dalledor.Imaging
{
    /// <summary>
    /// Delegate for packed-to-planar conversions
    /// </summary>
    /// <param name="source"></param>
    /// <param name="sourceStride"></param>
    /// <param name="targetY"></param>
    /// <param name="targetYStride"></param>
    /// <param name="targetU"></param>
    /// <param name="targetUStride"></param>
    /// <param name="targetV"></param>
    /// <param name="targetVStride"></param>
    /// <param name="width"></param>
    /// <param name="height"></param>
    public unsafe delegate void UnsafePackedToPlanarConversionDelegate(byte* source, int sourceStride, byte* targetY, int targetYStride, byte* targetU, int targetUStride, byte* targetV, int targetVStride, int width, int height);
}
