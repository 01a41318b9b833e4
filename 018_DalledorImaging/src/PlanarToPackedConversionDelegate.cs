using System;
using Marshal = System.Runtime.InteropServices.Marshal;
using Dalledor.Framework;
namespace Dalledor.Imaging
{
    /// <summary>
    /// Delegate for planar-to-packed conversions
    /// </summary>
    /// <param name="sourceY"></param>
    /// <param name="sourceU"></param>
    /// <param name="sourceV"></param>
    /// <param name="sourceYstride"></param>
    /// <param name="sourceUstride"></param>
    /// <param name="sourceVstride"></param>
    /// <param name="target"></param>
    /// <param name="targetStride"></param>
    /// <param name="width"></param>
    /// <param name="height"></param>
    public delegate void PlanarToPackedConversionDelegate(IntPtr sourceY, IntPtr sourceU, IntPtr sourceV, int sourceYstride, int sourceUstride, int sourceVstride, IntPtr target, int targetStride, int width, int height);
}
