/*
 * Writes a SizeF as Width then Height, each a float, through BitConverterEx. The fixed 8-byte size
 * makes Measure constant.
 */
using System;
using Dalledor.Framework;
using Dalledor.Primitives;

namespace Dalledor.Protocols.Sender
{
    internal sealed class SizeFSerializer : IDataSerializer<SizeF>
    {
        private const int Size = sizeof(float) * 2;

        public int? FixedSize { get; } = Size;

        public int Measure(SizeF data) => Size;

        public void Serialize(SizeF data, ArraySegment<byte> buffer)
        {
            // The buffer must be exactly 8 bytes: Width goes at offset 0 and Height at offset 4.
            Verify.Argument.IsTrue(buffer.Count == Size, nameof(buffer));
            BitConverterEx.GetBytes(data.Width, buffer.Array, buffer.Offset);
            BitConverterEx.GetBytes(data.Height, buffer.Array, buffer.Offset + sizeof(float));
        }
    }
}
