/*
 * Decodes a Size from 8 bytes.
 */
using System;

namespace Dalledor.Protocols.Receiver
{
    internal sealed class SizeDeserializer : IDataDeserializer<Primitives.Size>
    {
        #region Declarations

        private const Int32 Size = 8;

        #endregion

        public Primitives.Size Deserialize(ArraySegment<Byte> data)
        {
            Verify.Argument.IsTrue(data.Count == Size, nameof(data), "Invalid data size.");

            // Width is read from bytes 0–3 and height from bytes 4–7, in the platform's byte
            // order.
            Int32 w = BitConverter.ToInt32(data.Array, data.Offset + 0);
            Int32 h = BitConverter.ToInt32(data.Array, data.Offset + 4);

            return new Primitives.Size(w, h);
        }

        public Int32? FixedSize { get; } = Size;
    }
}
