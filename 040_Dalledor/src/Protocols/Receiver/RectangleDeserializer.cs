/*
 * Decodes a Rectangle from 16 bytes.
 */
using System;

namespace Dalledor.Protocols.Receiver
{
    internal sealed class RectangleDeserializer : IDataDeserializer<Primitives.Rectangle>
    {
        #region Declarations

        private const Int32 Size = 16;

        #endregion

        public Primitives.Rectangle Deserialize(ArraySegment<Byte> data)
        {
            Verify.Argument.IsTrue(data.Count == Size, nameof(data), "Invalid data size.");

            // X, Y, width and height are read as four consecutive 4-byte ints, at offsets 0, 4, 8
            // and 12, in the platform's byte order.
            Int32 x = BitConverter.ToInt32(data.Array, data.Offset + 0);
            Int32 y = BitConverter.ToInt32(data.Array, data.Offset + 4);
            Int32 w = BitConverter.ToInt32(data.Array, data.Offset + 8);
            Int32 h = BitConverter.ToInt32(data.Array, data.Offset + 12);

            return new Primitives.Rectangle(x, y, w, h);
        }

        public Int32? FixedSize { get; } = Size;
    }
}
