using System;

namespace Dalledor.Imaging
{
    /// <summary>
    /// Represents allocated for <see cref="ImageData"/> buffer
    /// </summary>
    public interface IImageDataBuffer : IDisposable
    {
        IntPtr Pointer { get; }
        int Size { get; }
    }
}
