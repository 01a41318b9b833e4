/*
 * Writes a Size as Width then Height, each an int, through BitConverterEx. The fixed 8-byte size
 * makes Measure constant.
 */
using System;
using Dalledor.Framework;
using Dalledor.Primitives;

namespace Dalledor.Protocols.Sender
{
    internal sealed class SizeSerializer : IDataSerializer<Size>
    {
        private const int Size = sizeof(int) * 2;

        public int? FixedSize { get; } = Size;

        public int Measure(Size data) => Size;

        public void Serialize(Size data, ArraySegment<byte> buffer)
        {
            // The buffer must be exactly 8 bytes: Width goes at offset 0 and Height at offset 4.
            Verify.Argument.IsTrue(buffer.Count == Size, nameof(buffer));
            BitConverterEx.GetBytes(data.Width, buffer.Array, buffer.Offset);
            BitConverterEx.GetBytes(data.Height, buffer.Array, buffer.Offset + sizeof(int));
        }
    }
}
