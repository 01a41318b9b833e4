/*
 * Decodes a SizeD from 16 bytes.
 */
using System;

namespace Dalledor.Protocols.Receiver
{
    internal sealed class SizeDDeserializer : IDataDeserializer<Primitives.SizeD>
    {
        #region Declarations

        private const Int32 Size = 16;

        #endregion

        public Primitives.SizeD Deserialize(ArraySegment<Byte> data)
        {
            Verify.Argument.IsTrue(data.Count == Size, nameof(data), "Invalid data size.");

            // Width is read from the first 8 bytes and height from the next 8, in the platform's
            // byte order.
            Double w = BitConverter.ToDouble(data.Array, data.Offset + 0);
            Double h = BitConverter.ToDouble(data.Array, data.Offset + 8);

            return new Primitives.SizeD(w, h);
        }

        public Int32? FixedSize { get; } = Size;
    }
}
