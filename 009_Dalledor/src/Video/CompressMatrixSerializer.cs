/*
 * Base for a request/answer exchange of compressed matrices. One side calls CreateRequest to send
 * its compressor's Info. The other side passes those bytes and a pack to CreateAnswer, and
 * CreateData turns the answer bytes back into a pack. Subclasses supply only the four byte-level
 * conversions.
 */
using Dalledor.Imaging.Compressors;
using Dalledor.Verify;

namespace Dalledor.Video
{
    public abstract class CompressMatrixSerializer<TData> : IPackSerializer<TData>
    {
        private readonly IMatrixCompressor _compressor;

        public CompressMatrixSerializer(IMatrixCompressor compressor)
        {
            Argument.IsNotNull(compressor, nameof(compressor));
            _compressor = compressor;
        }

        protected IMatrixCompressor Compressor
        {
            get { return _compressor; }
        }

        public byte[] CreateRequest()
        {
            var matrixRequest = new CompressMatrixRequest(_compressor.Info);
            return SerializeRequest(matrixRequest);
        }

        protected abstract byte[] SerializeAnswer(CompressMatrixAnswer<TData> answer);
        protected abstract CompressMatrixAnswer<TData> DeserializeAnswer(byte[] data);
        protected abstract byte[] SerializeRequest(CompressMatrixRequest matrixRequest);
        protected abstract CompressMatrixRequest DeserializeRequest(byte[] data);

        public byte[] CreateAnswer(byte[] request, TData pack)
        {
            // The request decides which compressor builds the answer, because its info is copied
            // into the answer that SerializeAnswer receives.
            var matrixRequest = DeserializeRequest(request);

            var answer = new CompressMatrixAnswer<TData>(pack, matrixRequest.CompressorInfo);
            return SerializeAnswer(answer);
        }

        public TData CreateData(byte[] answer)
        {
            return DeserializeAnswer(answer).Pack;
        }
    }
}
