using System;
using System.IO;
using System.Windows.Media.Imaging;

namespace Dalledor.Imaging.Compressors
{
    /// <summary>
    /// The BMP codec of WPF, as PngCompressorInfo and JpegCompressorInfo are for theirs; it has no
    /// settings of its own.
    /// </summary>
    [Serializable]
    public sealed class BmpCompressorInfo : MediaCompressorInfo
    {
        private static readonly Guid GUID = new Guid("{ 0x3c1a5f0e, 0x6b2d, 0x4e8a, { 0x9d, 0x41, 0x2f, 0x7c, 0x80, 0x15, 0xb6, 0x93 } }");

        public BmpCompressorInfo()
            : base(GUID)
        {
        }

        internal override BitmapEncoder CreateEncoder()
        {
            return new BmpBitmapEncoder();
        }

        internal override BitmapDecoder CreateDecoder(Stream stream)
        {
            return new BmpBitmapDecoder(stream, BitmapCreateOptions.PreservePixelFormat, BitmapCacheOption.None);
        }
    }
}
