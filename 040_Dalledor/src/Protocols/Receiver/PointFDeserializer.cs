/*
 * Decodes a PointF from 8 bytes.
 */
using System;

namespace Dalledor.Protocols.Receiver
{
    internal sealed class PointFDeserializer : IDataDeserializer<Primitives.PointF>
    {
        private const Int32 Size = 8;

        public Primitives.PointF Deserialize(ArraySegment<Byte> data)
        {
            Verify.Argument.IsTrue(data.Count == Size, nameof(data), "Invalid data size.");

            // X is read from bytes 0–3 and Y from bytes 4–7, as platform-order floats.
            Single x = BitConverter.ToSingle(data.Array, data.Offset + 0);
            Single y = BitConverter.ToSingle(data.Array, data.Offset + 4);

            return new Primitives.PointF(x, y);
        }

        public Int32? FixedSize { get; } = Size;
    }
}
