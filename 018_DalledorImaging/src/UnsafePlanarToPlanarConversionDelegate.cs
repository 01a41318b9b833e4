using System;
using Marshal = System.Runtime.InteropServices.Marshal;
using Dalledor.Framework;
namespace Dalledor.Imaging
{
    /// <summary>
    /// Delegate for planar-to-planar conversions
    /// </summary>
    /// <param name="sourceY"></param>
    /// <param name="sourceU"></param>
    /// <param name="sourceV"></param>
    /// <param name="sourceYstride"></param>
    /// <param name="sourceUVstride"></param>
    /// <param name="targetY"></param>
    /// <param name="targetU"></param>
    /// <param name="targetV"></param>
    /// <param name="targetYStride"></param>
    /// <param name="targetUVStride"></param>
    /// <param name="width"></param>
    /// <param name="height"></param>
    public unsafe delegate void UnsafePlanarToPlanarConversionDelegate(byte* sourceY, byte* sourceU, byte* sourceV, int sourceYstride, int sourceUVstride, byte* targetY, byte* targetU, byte* targetV, int targetYStride, int targetUVStride, int width, int height);
}
