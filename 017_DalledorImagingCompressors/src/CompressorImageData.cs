using System;
using System.Runtime.InteropServices;

namespace Dalledor.Imaging.Compressors
{
    /// <summary>
    /// Image data over a pinned managed buffer that a decoder filled; disposing it unpins the
    /// buffer.
    /// </summary>
    public sealed class CompressorImageData : ImageData
    {
        private GCHandle _pinned;

        public CompressorImageData(GCHandle pinned, IntPtr scan0, int width, int height, int stride, ImageDataFormat format)
            : base(new ImageDataSlice(scan0, stride), width, height, format)
        {
            _pinned = pinned;
        }

        protected override void Dispose(bool disposing)
        {
            if (_pinned.IsAllocated)
                _pinned.Free();

            base.Dispose(disposing);
        }
    }

    /// <summary>
    /// Image data of the Compressed format: CompressDataSize bytes of a compressor's output at
    /// Scan0.
    /// </summary>
    public class CompressImageData : ImageData
    {
        public CompressImageData(IntPtr scan0, int compressDataSize, int width, int height)
            : base(new ImageDataSlice(scan0, compressDataSize), width, height, CompressImageFormat.Compressed)
        {
            CompressDataSize = compressDataSize;
        }

        public int CompressDataSize { get; }
    }
}
