/*
 * Decodes a RectangleD from 32 bytes.
 */
using System;

namespace Dalledor.Protocols.Receiver
{
    internal sealed class RectangleDDeserializer : IDataDeserializer<Primitives.RectangleD>
    {
        #region Declarations

        private const Int32 Size = 32;

        #endregion

        public Primitives.RectangleD Deserialize(ArraySegment<Byte> data)
        {
            Verify.Argument.IsTrue(data.Count == Size, nameof(data), "Invalid data size.");

            // X, Y, width and height are read as four consecutive 8-byte doubles, at offsets 0, 8,
            // 16 and 24, in the platform's byte order.
            Double x = BitConverter.ToDouble(data.Array, data.Offset + 0);
            Double y = BitConverter.ToDouble(data.Array, data.Offset + 8);
            Double w = BitConverter.ToDouble(data.Array, data.Offset + 16);
            Double h = BitConverter.ToDouble(data.Array, data.Offset + 24);

            return new Primitives.RectangleD(x, y, w, h);
        }

        public Int32? FixedSize { get; } = Size;
    }
}
