/*
 * Writes a RectangleD as X, Y, Width and Height, each a double, through BitConverterEx. The size
 * is a fixed 32 bytes, so Measure ignores the value.
 */
using System;
using Dalledor.Framework;
using Dalledor.Primitives;

namespace Dalledor.Protocols.Sender
{
    internal sealed class RectangleDSerializer : IDataSerializer<RectangleD>
    {
        private const int Size = sizeof(double) * 4;

        public int? FixedSize { get; } = Size;

        public int Measure(RectangleD data) => Size;

        public void Serialize(RectangleD data, ArraySegment<byte> buffer)
        {
            // The buffer must be exactly 32 bytes; the fields are placed at offsets 0, 8, 16 and
            // 24.
            Verify.Argument.IsTrue(buffer.Count == Size, nameof(buffer));
            BitConverterEx.GetBytes(data.X, buffer.Array, buffer.Offset);
            BitConverterEx.GetBytes(data.Y, buffer.Array, buffer.Offset + sizeof(double));
            BitConverterEx.GetBytes(data.Width, buffer.Array, buffer.Offset + sizeof(double) * 2);
            BitConverterEx.GetBytes(data.Height, buffer.Array, buffer.Offset + sizeof(double) * 3);
        }
    }
}
