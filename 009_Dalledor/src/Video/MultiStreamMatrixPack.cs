/*
 * Matrix pack that also carries an integer stream id, which is used to route it to the matching
 * client-side video source.
 */
using System;
using Dalledor.Imaging;

namespace Dalledor.Video
{
    public class MultiStreamMatrixPack : MatrixPack
    {
        private readonly Int32 _streamId;

        public MultiStreamMatrixPack(Int32 streamId, IImageMatrix matrix, DateTime timeStamp)
            : base(matrix, timeStamp)
        {
            _streamId = streamId;
        }

        public Int32 StreamId
        {
            get { return _streamId; }
        }
    }
}
