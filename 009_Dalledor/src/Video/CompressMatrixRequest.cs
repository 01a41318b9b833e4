/*
 * Serializable request naming the compressor the answer should use. A null CompressorInfo is
 * refused by the constructor's check.
 */
using System;
using Dalledor.Diagnostics.Logs;
using Dalledor.Imaging.Compressors;

namespace Dalledor.Video
{
    [Serializable]
    public class CompressMatrixRequest : Request
    {
        private readonly CompressorInfo _compressorInfo;

        public CompressMatrixRequest(CompressorInfo compressorInfo)
        {
            Verify.Argument.IsNotNull(compressorInfo, "compressorInfo");
            _compressorInfo = compressorInfo;
        }

        public CompressorInfo CompressorInfo
        {
            get { return _compressorInfo; }
        }
    }
}
