/*
 * Writes a Point as X then Y, each an int, through BitConverterEx. The fixed 8-byte size makes
 * Measure constant.
 */
using System;
using Dalledor.Framework;
using Dalledor.Primitives;

namespace Dalledor.Protocols.Sender
{
    internal sealed class PointSerializer : IDataSerializer<Point>
    {
        private const int Size = sizeof(int) * 2;

        public int? FixedSize { get; } = Size;

        public int Measure(Point data) => Size;

        public void Serialize(Point data, ArraySegment<byte> buffer)
        {
            // The buffer must be exactly 8 bytes: X goes at offset 0 and Y at offset 4.
            Verify.Argument.IsTrue(buffer.Count == Size, nameof(buffer));
            BitConverterEx.GetBytes(data.X, buffer.Array, buffer.Offset);
            BitConverterEx.GetBytes(data.Y, buffer.Array, buffer.Offset + sizeof(int));
        }
    }
}
