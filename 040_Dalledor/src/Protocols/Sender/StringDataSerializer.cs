using System;
using System.Text;

namespace Dalledor.Protocols.Sender
{
    /// <summary>
    /// Represents a serializer which produces an array of bytes from a instance of <see cref="string"/>.
    /// </summary>
    public class StringDataSerializer : IDataSerializer<string>
    {
        /// <summary>
        /// The encoding decides the byte count; the same text can give different lengths under
        /// different encodings.
        /// </summary>
        public StringDataSerializer(Encoding encoding)
        {
            Verify.Argument.IsNotNull(encoding, nameof(encoding));
            Encoding = encoding;
        }

        /// <summary>
        /// Gets the instance of class which produces serializers with default implementation.
        /// </summary>
        public static StringDataSerializer Default { get; } = new StringDataSerializer(Utility.DefaultStringEncoding);

        /// <summary>
        /// Gets the encoding used for serialization.
        /// </summary>
        public Encoding Encoding { get; }

        /// <inheritdoc/>
        int? IDataSerializer<string>.FixedSize => null;

        /// <inheritdoc/>
        public int Measure(string data) => data == null ? 0 : Encoding.GetByteCount(data);

        /// <inheritdoc/>
        public void Serialize(string data, ArraySegment<byte> buffer)
        {
            // A null string writes nothing, which matches Measure returning 0, so null and empty
            // text give the same bytes.
            if (data != null)
            {
                // Writes from buffer.Offset; the buffer is expected to hold at least Measure(data)
                // bytes.
                Encoding.GetBytes(data, 0, data.Length, buffer.Array, buffer.Offset);
            }
        }
    }
}
