/*
 * Writes a Guid as the 16 bytes from Guid.ToByteArray. The size is fixed, so Measure ignores the
 * value, and Serialize requires a buffer of exactly 16 bytes.
 */
using System;

namespace Dalledor.Protocols.Sender
{
    internal sealed class GuidSerializer : IDataSerializer<Guid>
    {
        private const int Size = sizeof(int) * 4;

        public int? FixedSize { get; } = Size;

        public int Measure(Guid data) => Size;

        public void Serialize(Guid data, ArraySegment<byte> buffer)
        {
            Verify.Argument.IsTrue(buffer.Count == Size, nameof(buffer));
            Buffer.BlockCopy(data.ToByteArray(), 0, buffer.Array, buffer.Offset, Size);
        }
    }
}
