/*
 * Serializable request that carries compressor info for multi-stream exchanges; it adds no fields
 * to CompressMatrixRequest.
 */
using System;
using Dalledor.Imaging.Compressors;

namespace Dalledor.Video
{
    [Serializable]
    public class MultiStreamMatrixRequest : CompressMatrixRequest
    {
        public MultiStreamMatrixRequest(CompressorInfo compressorInfo)
            : base(compressorInfo)
        {
        }
    }
}
