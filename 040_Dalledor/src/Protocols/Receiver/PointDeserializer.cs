/*
 * Decodes a Point from 8 bytes.
 */
using System;

namespace Dalledor.Protocols.Receiver
{
    internal sealed class PointDeserializer : IDataDeserializer<Primitives.Point>
    {
        #region Declarations

        private const Int32 Size = 8;

        #endregion

        public Primitives.Point Deserialize(ArraySegment<Byte> data)
        {
            Verify.Argument.IsTrue(data.Count == Size, nameof(data), "Invalid data size.");

            // X is read from bytes 0–3 and Y from bytes 4–7, in the platform's byte order.
            Int32 x = BitConverter.ToInt32(data.Array, data.Offset + 0);
            Int32 y = BitConverter.ToInt32(data.Array, data.Offset + 4);

            return new Primitives.Point(x, y);
        }

        public Int32? FixedSize { get; } = Size;
    }
}
