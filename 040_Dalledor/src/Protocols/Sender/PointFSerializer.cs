/*
 * Writes a PointF as X then Y, each a float, through BitConverterEx. The fixed 8-byte size makes
 * Measure constant.
 */
using System;
using Dalledor.Framework;
using Dalledor.Primitives;

namespace Dalledor.Protocols.Sender
{
    internal sealed class PointFSerializer : IDataSerializer<PointF>
    {
        private const int Size = sizeof(float) * 2;

        public int? FixedSize { get; } = Size;

        public int Measure(PointF data) => Size;

        public void Serialize(PointF data, ArraySegment<byte> buffer)
        {
            // The buffer must be exactly 8 bytes: X goes at offset 0 and Y at offset 4.
            Verify.Argument.IsTrue(buffer.Count == Size, nameof(buffer));
            BitConverterEx.GetBytes(data.X, buffer.Array, buffer.Offset);
            BitConverterEx.GetBytes(data.Y, buffer.Array, buffer.Offset + sizeof(float));
        }
    }
}
