using System;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;
using Dalledor.Imaging.Compressors;

namespace Dalledor.Video
{
    public sealed class BinaryMultiCompressMatrixSerializer : MultiCompressMatrixSerializer<MatrixPack>
    {
        public BinaryMultiCompressMatrixSerializer(MultiCompressor compressor)
            : base(compressor)
        {
        }

        protected override Byte[] SerializeAnswer(CompressMatrixAnswer<MatrixPack> matrixAnswer)
        {
            var answer = matrixAnswer;
            using (var stream = new MemoryStream())
            {
                var writer = new BinaryWriter(stream);
                writer.Write(answer.Pack.TimeStamp.ToBinary());
                writer.Flush();

                var matrixCompressor = Compressor.InnerCompressors.FirstOrDefault(c => c.Info.Equals(answer.CompressorInfo));

                Compressor.Compress(stream, answer.Pack.Matrix, matrixCompressor);
                return stream.ToArray();
            }
        }

        protected override CompressMatrixAnswer<MatrixPack> DeserializeAnswer(Byte[] data)
        {
            using (var stream = new MemoryStream(data))
            {
                var reader = new BinaryReader(stream);
                DateTime timeStamp = DateTime.FromBinary(reader.ReadInt64());

                Imaging.Matrix matrix = new Imaging.Matrix();
                Compressor.Decompress(stream, matrix);
                return new CompressMatrixAnswer<MatrixPack>(new MatrixPack(matrix, timeStamp), null);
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
                BinaryFormatter formatter = new BinaryFormatter();
                return (CompressMatrixRequest) formatter.Deserialize(stream);
            }
        }
    }
}
