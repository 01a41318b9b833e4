/*
 * Answer type for multi-stream packs, built by MultiStreamMatrixSerializer; it adds nothing to its
 * base.
 */
using Dalledor.Imaging.Compressors;

namespace Dalledor.Video
{
    public class MultiStreamMatrixAnswer<TPack> : CompressMatrixAnswer<TPack>
    {
        public MultiStreamMatrixAnswer(TPack pack, CompressorInfo compressor)
            : base(pack, compressor)
        {
        }
    }
}
