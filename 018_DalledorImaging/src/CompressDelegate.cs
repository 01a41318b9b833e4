using System;

namespace Dalledor.Imaging
{
    /// <summary>
    /// Delegate for compression with parameters
    /// </summary>
    /// <param name="source"></param>
    /// <param name="target"></param>
    /// <param name="cparams"></param>
    public delegate void CompressDelegate(ImageData source, ImageData target, CompressionParameters cparams);
}
