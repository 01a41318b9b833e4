/*
 * Decodes a 16-byte Guid.
 */
using System;

namespace Dalledor.Protocols.Receiver
{
    internal sealed class GuidDeserializer : IDataDeserializer<Guid>
    {
        #region Declarations

        private const Int32 Size = 16;

        #endregion

        public Guid Deserialize(ArraySegment<Byte> data)
        {
            Verify.Argument.IsTrue(data.Count == Size, nameof(data), "Invalid data size.");

            Int32 offset = data.Offset;
            Byte[] array = data.Array;

            // The first three fields are assembled least significant byte first, regardless of
            // platform. For example, bytes 01 02 03 04 give 0x04030201 as the first field. The
            // last eight bytes are passed through unchanged.
            return new Guid(
                ((UInt32)array[offset + 3] << 24) | ((UInt32)array[offset + 2] << 16) | ((UInt32)array[offset + 1] << 8) | array[offset + 0],
                (UInt16)((UInt32)array[offset + 5] << 8 | (UInt32)array[offset + 4]),
                (UInt16)((UInt32)array[offset + 7] << 8 | (UInt32)array[offset + 6]),
                array[offset + 8],
                array[offset + 9],
                array[offset + 10],
                array[offset + 11],
                array[offset + 12],
                array[offset + 13],
                array[offset + 14],
                array[offset + 15]);
        }

        public Int32? FixedSize { get; } = Size;
    }
}
