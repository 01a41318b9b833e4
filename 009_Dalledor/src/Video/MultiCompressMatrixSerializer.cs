/*
 * Implements IPackSerializer over a MultiCompressor and leaves the byte format of requests and
 * answers to subclasses. The client's CreateRequest names the default compressor. The server's
 * CreateAnswer decodes that request and pairs its CompressorInfo with the pack. The client's
 * CreateData decodes the answer and returns only its pack.
 */
using Dalledor.Imaging.Compressors;

namespace Dalledor.Video
{
    public abstract class MultiCompressMatrixSerializer<TData> : IPackSerializer<TData>
    {
        private readonly MultiCompressor _multiCompressor;

        public MultiCompressor Compressor
        {
            get { return _multiCompressor; }
        }

        protected MultiCompressMatrixSerializer(MultiCompressor compressor)
        {
            Verify.Argument.IsNotNull(compressor, "compressor");
            _multiCompressor = compressor;
        }

        protected abstract byte[] SerializeAnswer(CompressMatrixAnswer<TData> answer);
        protected abstract CompressMatrixAnswer<TData> DeserializeAnswer(byte[] data);
        protected abstract byte[] SerializeRequest(CompressMatrixRequest re);
        protected abstract CompressMatrixRequest DeserializeRequest(byte[] data);

        #region IPackSerializer<TData> Members

        public byte[] CreateRequest()
        {
            // Every request asks for the default compressor's info.
            var re = new CompressMatrixRequest(_multiCompressor.DefaultCompressor.Info);

            return SerializeRequest(re);
        }

        public byte[] CreateAnswer(byte[] request, TData pack)
        {
            CompressMatrixRequest re = DeserializeRequest(request);
            
            var answer = new CompressMatrixAnswer<TData>(pack, re.CompressorInfo);

            return SerializeAnswer(answer);
        }

        public TData CreateData(byte[] answer)
        {
            // The answer's CompressorInfo is discarded here.
            return DeserializeAnswer(answer).Pack;
        }

        #endregion
    }
}
