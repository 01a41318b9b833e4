/*
 * Writes a SizeD as Width then Height, each a double, through BitConverterEx. The fixed 16-byte
 * size makes Measure constant.
 */
using System;
using Dalledor.Framework;
using Dalledor.Primitives;

namespace Dalledor.Protocols.Sender
{
    internal sealed class SizeDSerializer : IDataSerializer<SizeD>
    {
        private const int Size = sizeof(double) * 2;

        public int? FixedSize { get; } = Size;

        public int Measure(SizeD data) => Size;

        public void Serialize(SizeD data, ArraySegment<byte> buffer)
        {
            // The buffer must be exactly 16 bytes: Width goes at offset 0 and Height at offset 8.
            Verify.Argument.IsTrue(buffer.Count == Size, nameof(buffer));
            BitConverterEx.GetBytes(data.Width, buffer.Array, buffer.Offset);
            BitConverterEx.GetBytes(data.Height, buffer.Array, buffer.Offset + sizeof(double));
        }
    }
}
