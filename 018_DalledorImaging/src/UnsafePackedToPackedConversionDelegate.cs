using System;
using Marshal = System.Runtime.InteropServices.Marshal;
using Dalledor.Framework;
namespace Dalledor.Imaging
{
    /// <summary>
    /// Delegate for packed-to-packed conversions
    /// </summary>
    /// <param name="source"></param>
    /// <param name="sourceStride"></param>
    /// <param name="target"></param>
    /// <param name="targetStride"></param>
    /// <param name="width"></param>
    /// <param name="height"></param>
    public unsafe delegate void UnsafePackedToPackedConversionDelegate(byte* source, int sourceStride, byte* target, int targetStride, int width, int height);
}
