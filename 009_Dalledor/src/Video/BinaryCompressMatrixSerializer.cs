/*
 * Serializes the two message kinds of the matrix protocol. An answer is an 8-byte
 * DateTime.ToBinary timestamp followed by the compressor's output for the matrix. It is read back
 * into a new Matrix and MatrixPack with no compressor info attached. A request is written with
 * BinaryFormatter and read back through RequestBinder, which limits the types the formatter may
 * bind.
 */
using System;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using Dalledor.Imaging;
using Dalledor.Imaging.Compressors;

namespace Dalledor.Video
{
    public sealed class BinaryCompressMatrixSerializer : CompressMatrixSerializer<MatrixPack>
    {
        public BinaryCompressMatrixSerializer(IMatrixCompressor compressor) : base(compressor)
        {
        }

        protected override byte[] SerializeAnswer(CompressMatrixAnswer<MatrixPack> answer)
        {
            using (var stream = new MemoryStream())
            {
                // BitConverter uses the machine's byte order, so both ends must share it.
                var timeStamp = BitConverter.GetBytes(answer.Pack.TimeStamp.ToBinary());
                stream.Write(timeStamp, 0, timeStamp.Length);
                Compressor.Compress(stream, answer.Pack.Matrix);
                return stream.ToArray();
            }
        }

        protected override CompressMatrixAnswer<MatrixPack> DeserializeAnswer(byte[] data)
        {
            using (var stream = new MemoryStream(data))
            {
                var timeStampBytes = new byte[8];
                // The first 8 bytes are the timestamp, and the stream is left positioned at the
                // compressed matrix.
                stream.Read(timeStampBytes, 0, timeStampBytes.Length);

                var timeStamp = DateTime.FromBinary(BitConverter.ToInt64(timeStampBytes, 0));
                Matrix matrix = new Matrix();
                Compressor.Decompress(stream, matrix);

                // No compressor info travels in this format, so the answer carries null.
                return new CompressMatrixAnswer<MatrixPack>(
                    new MatrixPack(matrix, timeStamp), null
                    );
            }
        }

        protected override byte[] SerializeRequest(CompressMatrixRequest matrixRequest)
        {
            using (var stream = new MemoryStream())
            {
                var formatter = new BinaryFormatter();
                formatter.Serialize(stream, matrixRequest);
                return stream.GetBuffer();
            }
        }

        protected override CompressMatrixRequest DeserializeRequest(byte[] data)
        {
            using (var stream = new MemoryStream(data))
            {
                var formatter = new BinaryFormatter {Binder = new RequestBinder()};

                return (CompressMatrixRequest) formatter.Deserialize(stream);
            }
        }

        private sealed class RequestBinder : SerializationBinder
        {
            public override Type BindToType(string assemblyName, string typeName)
            {
                // Types that cannot be resolved are rejected the same way as disallowed ones.
                Type type = Type.GetType(String.Format("{0}, {1}", typeName, assemblyName));
                if (type == null || !IsAllowed(type))
                    throw new SerializationException(String.Format("Type '{0}' is not allowed.", typeName));
                return type;
            }

            /// <summary>
            /// Arrays are judged by their element type, delegates are refused, and each generic
            /// argument must pass. The type itself must then come from an assembly whose name
            /// starts with "dalledor", or be a value type, String or System.Collections.Generic
            /// type from the core library. For example, List&lt;Int32&gt; passes, while
            /// Action&lt;Int32&gt; fails as a delegate.
            /// </summary>
            private static bool IsAllowed(Type type)
            {
                if (type.IsArray)
                    return IsAllowed(type.GetElementType());
                if (typeof (Delegate).IsAssignableFrom(type))
                    return false;
                if (type.IsGenericType)
                {
                    foreach (Type argument in type.GetGenericArguments())
                    {
                        if (!IsAllowed(argument))
                            return false;
                    }
                }

                string assemblyName = type.Assembly.GetName().Name;
                if (assemblyName.StartsWith("dalledor", StringComparison.OrdinalIgnoreCase))
                    return true;

                if (type.Assembly != typeof (Object).Assembly)
                    return false;

                return type.IsValueType || type == typeof (String) || type.Namespace == "System.Collections.Generic";
            }
        }
    }
}
