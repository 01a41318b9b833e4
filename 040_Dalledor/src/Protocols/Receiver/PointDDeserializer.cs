/*
 * Decodes a PointD from 16 bytes.
 */
using System;

namespace Dalledor.Protocols.Receiver
{
    internal sealed class PointDDeserializer : IDataDeserializer<Primitives.PointD>
    {
        #region Declarations

        private const Int32 Size = 16;

        #endregion

        public Primitives.PointD Deserialize(ArraySegment<Byte> data)
        {
            Verify.Argument.IsTrue(data.Count == Size, nameof(data), "Invalid data size.");

            // X is read from the first 8 bytes and Y from the next 8, in the platform's byte
            // order.
            Double x = BitConverter.ToDouble(data.Array, data.Offset + 0);
            Double y = BitConverter.ToDouble(data.Array, data.Offset + 8);

            return new Primitives.PointD(x, y);
        }

        public Int32? FixedSize { get; } = Size;
    }
}
