/*
 * Turns MatrixPack answers and compressor requests into bytes and back. An answer is written as
 * the time stamp's 64-bit binary form followed by the matrix, compressed by the inner compressor
 * the request named. Reading follows the same order, so the two answer methods must stay in step.
 * Requests go through BinaryFormatter, and reading them is limited by RequestBinder to the
 * request, its compressor info and the simple types they carry.
 */
using System;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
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
                // The eight-byte time stamp must come first, because DeserializeAnswer reads it
                // with ReadInt64 before handing the rest of the stream to Decompress; Flush puts
                // those bytes into the stream before the compressor writes after them.
                writer.Write(answer.Pack.TimeStamp.ToBinary());
                writer.Flush();

                // Picks the inner compressor whose Info equals the one named in the request; when
                // none matches, FirstOrDefault gives null and that null is what Compress receives.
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
                // The answer bytes hold no compressor info, so the rebuilt answer carries only the
                // decompressed matrix and time stamp, with null for the info.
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
                // The binder is set before Deserialize, so every type named in the data is
                // resolved through RequestBinder first.
                BinaryFormatter formatter = new BinaryFormatter {Binder = new RequestBinder()};
                return (CompressMatrixRequest) formatter.Deserialize(stream);
            }
        }

        /// <summary>
        /// Restricts request deserialization to a fixed set of types.
        /// </summary>
        internal sealed class RequestBinder : SerializationBinder
        {
            public override Type BindToType(string assemblyName, string typeName)
            {
                // Builds an assembly-qualified name from the two parts in the stream. A type that
                // can't be resolved or isn't allowed makes it throw SerializationException, which
                // ends deserialization.
                Type type = Type.GetType(String.Format("{0}, {1}", typeName, assemblyName));
                if (type == null || !IsAllowed(type))
                    throw new SerializationException(String.Format("Type '{0}' is not allowed.", typeName));
                return type;
            }

            private static bool IsAllowed(Type type)
            {
                // The request, the compressor info it carries and the info's fields: its Guid,
                // its Version and the enums of its settings.
                return typeof (CompressMatrixRequest).IsAssignableFrom(type) || typeof (CompressorInfo).IsAssignableFrom(type) ||
                       type == typeof (Guid) || type == typeof (Version) || type.IsEnum;
            }
        }
    }
}
