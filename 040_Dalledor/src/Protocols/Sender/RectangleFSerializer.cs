/*
 * Writes a RectangleF as X, Y, Width and Height, each a float, through BitConverterEx. The size is
 * a fixed 16 bytes, so Measure ignores the value.
 */
using System;
using Dalledor.Framework;
using Dalledor.Primitives;

namespace Dalledor.Protocols.Sender
{
    internal sealed class RectangleFSerializer : IDataSerializer<RectangleF>
    {
        private const int Size = sizeof(float) * 4;

        public int? FixedSize { get; } = Size;

        public int Measure(RectangleF data) => Size;

        public void Serialize(RectangleF data, ArraySegment<byte> buffer)
        {
            // The buffer must be exactly 16 bytes; the fields are placed at offsets 0, 4, 8 and
            // 12.
            Verify.Argument.IsTrue(buffer.Count == Size, nameof(buffer));
            BitConverterEx.GetBytes(data.X, buffer.Array, buffer.Offset);
            BitConverterEx.GetBytes(data.Y, buffer.Array, buffer.Offset + sizeof(float));
            BitConverterEx.GetBytes(data.Width, buffer.Array, buffer.Offset + sizeof(float) * 2);
            BitConverterEx.GetBytes(data.Height, buffer.Array, buffer.Offset + sizeof(float) * 3);
        }
    }
}
