using System;
using Marshal = System.Runtime.InteropServices.Marshal;
using Dalledor.Framework;
namespace Dalledor.Imaging
{
    /// <summary>
    /// Delegate for planar-to-packed conversions
    /// </summary>
    /// <param name="y"></param>
    /// <param name="ystride"></param>
    /// <param name="u"></param>
    /// <param name="ustride"></param>
    /// <param name="v"></param>
    /// <param name="vstride"></param>
    /// <param name="target"></param>
    /// <param name="targetStride"></param>
    /// <param name="width"></param>
    /// <param name="height"></param>
    public unsafe delegate void UnsafePlanarToPackedConversionDelegate(byte* y, int ystride, byte* u, int ustride, byte* v, int vstride, byte* target, int targetStride, int width, int height);
}
