/*
 * Media compressor built around a BmpCompressorInfo, which supplies its file extensions and typed
 * Info.
 */
namespace Dalledor.Imaging.Compressors
{
    public sealed class BmpCompressor : MediaCompressor
    {
        public BmpCompressor()
            : base(new BmpCompressorInfo())
        {}

        public override string FileExtensions
        {
            get { return Info.FileExtensions; }
        }

        public BmpCompressorInfo Info
        {
            // The cast depends on the base returning the BmpCompressorInfo handed to it by the
            // constructor.
            get { return (BmpCompressorInfo)((IMatrixCompressor)this).Info; }
        }
    }
}
