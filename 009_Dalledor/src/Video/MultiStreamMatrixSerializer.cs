/*
 * Byte conversions for multi-stream packs. The layout is a 32-bit stream id, then the 64-bit
 * binary time stamp, then the compressed matrix. Requests use BinaryFormatter, and reading them
 * reuses RequestBinder from BinaryMultiCompressMatrixSerializer, so the same allowed type set
 * applies.
 */
using System;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;
using Dalledor.Imaging;
using Dalledor.Imaging.Compressors;

namespace Dalledor.Video
{
    public class MultiStreamMatrixSerializer : MultiCompressMatrixSerializer<MultiStreamMatrixPack>
    {
        public MultiStreamMatrixSerializer(MultiCompressor compressor)
            : base(compressor)
        {
        }
        
        protected override Byte[] SerializeAnswer(CompressMatrixAnswer<MultiStreamMatrixPack> matrixAnswer)
        {
            var answer = matrixAnswer;
            using (var stream = new MemoryStream())
            {
                var writer = new BinaryWriter(stream);
                var pack = answer.Pack;
                // The header order must match DeserializeAnswer: an Int32 stream id and then an
                // Int64 time stamp, twelve bytes in all before the compressed data.
                writer.Write(pack.StreamId);
                writer.Write(pack.TimeStamp.ToBinary());
                writer.Flush();

                // Compresses with the inner compressor that matches the requested info, or passes
                // null when no inner compressor matches.
                var matrixCompressor = Compressor.InnerCompressors.FirstOrDefault(c => c.Info.Equals(answer.CompressorInfo));

                Compressor.Compress(stream, pack.Matrix, matrixCompressor);
                return stream.ToArray();
            }
        }

        protected override CompressMatrixAnswer<MultiStreamMatrixPack> DeserializeAnswer(Byte[] data)
        {
            using (var stream = new MemoryStream(data))
            {
                var reader = new BinaryReader(stream);
                Int32 streamId = reader.ReadInt32();
                DateTime timeStamp = DateTime.FromBinary(reader.ReadInt64());

                Matrix matrix = new Matrix();
                // Decompress starts reading just past the twelve header bytes read above.
                Compressor.Decompress(stream, matrix);
                // The bytes carry no compressor info, so the answer is built with null for it.
                return new MultiStreamMatrixAnswer<MultiStreamMatrixPack>(new MultiStreamMatrixPack(streamId, matrix, timeStamp), null);
            }
        }

        protected override Byte[] SerializeRequest(CompressMatrixRequest matrixRequest)
        {
            using (var stream = new MemoryStream())
            {
                BinaryFormatter formatter = new BinaryFormatter();
                formatter.Serialize(stream, matrixRequest);
                return stream.GetBuffer();
            }
        }

        protected override CompressMatrixRequest DeserializeRequest(Byte[] data)
        {
            using (var stream = new MemoryStream(data))
            {
                BinaryFormatter formatter = new BinaryFormatter {Binder = new BinaryMultiCompressMatrixSerializer.RequestBinder()};
                return (CompressMatrixRequest) formatter.Deserialize(stream);
            }
        }
    }
}
