/*
 * Decodes a SizeF from 8 bytes.
 */
using System;

namespace Dalledor.Protocols.Receiver
{
    internal sealed class SizeFDeserializer : IDataDeserializer<Primitives.SizeF>
    {
        #region Declarations

        private const Int32 Size = 8;

        #endregion

        public Primitives.SizeF Deserialize(ArraySegment<Byte> data)
        {
            Verify.Argument.IsTrue(data.Count == Size, nameof(data), "Invalid data size.");

            // Width is read from bytes 0–3 and height from bytes 4–7, as platform-order floats.
            Single w = BitConverter.ToSingle(data.Array, data.Offset + 0);
            Single h = BitConverter.ToSingle(data.Array, data.Offset + 4);

            return new Primitives.SizeF(w, h);
        }

        public Int32? FixedSize { get; } = Size;
    }
}
