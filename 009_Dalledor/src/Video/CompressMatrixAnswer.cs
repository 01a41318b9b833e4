/*
 * Serializable answer that pairs a pack, held by the Answer base, with the CompressorInfo given at
 * construction, which may be null.
 */
using System;
using Dalledor.Imaging.Compressors;

namespace Dalledor.Video
{
    [Serializable]
    public class CompressMatrixAnswer<TPack> : Answer<TPack>
    {
        private readonly CompressorInfo _compressorInfo;

        public CompressMatrixAnswer(TPack pack, CompressorInfo compressorInfo) : base(pack)
        {
            _compressorInfo = compressorInfo;
        }

        public CompressorInfo CompressorInfo
        {
            get { return _compressorInfo; }
        }
    }
}
