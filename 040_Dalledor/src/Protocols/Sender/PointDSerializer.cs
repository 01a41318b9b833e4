/*
 * Writes a PointD as X then Y, each a double, through BitConverterEx. The fixed 16-byte size makes
 * Measure constant.
 */
using System;
using Dalledor.Framework;
using Dalledor.Primitives;

namespace Dalledor.Protocols.Sender
{
    internal sealed class PointDSerializer : IDataSerializer<PointD>
    {
        private const int Size = sizeof(double) * 2;

        public int? FixedSize { get; } = Size;

        public int Measure(PointD data) => Size;

        public void Serialize(PointD data, ArraySegment<byte> buffer)
        {
            // The buffer must be exactly 16 bytes: X goes at offset 0 and Y at offset 8.
            Verify.Argument.IsTrue(buffer.Count == Size, nameof(buffer));
            BitConverterEx.GetBytes(data.X, buffer.Array, buffer.Offset);
            BitConverterEx.GetBytes(data.Y, buffer.Array, buffer.Offset + sizeof(double));
        }
    }
}
