/*
 * Decodes a RectangleF from 16 bytes.
 */
using System;

namespace Dalledor.Protocols.Receiver
{
    internal sealed class RectangleFDeserializer : IDataDeserializer<Primitives.RectangleF>
    {
        #region Declarations

        private const Int32 Size = 16;

        #endregion

        public Primitives.RectangleF Deserialize(ArraySegment<Byte> data)
        {
            Verify.Argument.IsTrue(data.Count == Size, nameof(data), "Invalid data size.");

            // X, Y, width and height are read as four consecutive 4-byte floats, at offsets 0, 4,
            // 8 and 12, in the platform's byte order.
            Single x = BitConverter.ToSingle(data.Array, data.Offset + 0);
            Single y = BitConverter.ToSingle(data.Array, data.Offset + 4);
            Single w = BitConverter.ToSingle(data.Array, data.Offset + 8);
            Single h = BitConverter.ToSingle(data.Array, data.Offset + 12);

            return new Primitives.RectangleF(x, y, w, h);
        }

        public Int32? FixedSize { get; } = Size;
    }
}
