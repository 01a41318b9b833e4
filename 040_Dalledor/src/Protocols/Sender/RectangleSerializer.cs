/*
 * Writes a Rectangle as X, Y, Width and Height, each an int, through BitConverterEx. The size is a
 * fixed 16 bytes, so Measure ignores the value.
 */
using System;
using Dalledor.Framework;
using Dalledor.Primitives;

namespace Dalledor.Protocols.Sender
{
    internal sealed class RectangleSerializer : IDataSerializer<Rectangle>
    {
        private const int Size = sizeof(int) * 4;

        public int? FixedSize { get; } = Size;

        public int Measure(Rectangle data) => Size;

        public void Serialize(Rectangle data, ArraySegment<byte> buffer)
        {
            // The buffer must be exactly 16 bytes; the fields are placed at offsets 0, 4, 8 and
            // 12.
            Verify.Argument.IsTrue(buffer.Count == Size, nameof(buffer));
            BitConverterEx.GetBytes(data.X, buffer.Array, buffer.Offset);
            BitConverterEx.GetBytes(data.Y, buffer.Array, buffer.Offset + sizeof(int));
            BitConverterEx.GetBytes(data.Width, buffer.Array, buffer.Offset + sizeof(int) * 2);
            BitConverterEx.GetBytes(data.Height, buffer.Array, buffer.Offset + sizeof(int) * 3);
        }
    }
}
