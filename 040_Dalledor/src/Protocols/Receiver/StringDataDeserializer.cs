/*
 * Decodes a whole segment as text with a chosen Encoding. An empty segment yields DefaultValue,
 * which is an empty string unless specified. Default uses Utility.DefaultStringEncoding.
 */
using System;
using System.Text;

namespace Dalledor.Protocols.Receiver
{
    public class StringDataDeserializer : IDataDeserializer<String>
    {
        public StringDataDeserializer(Encoding encoding, String defaultValue = "")
        {
            Verify.Argument.IsNotNull(encoding, nameof(encoding));

            Encoding = encoding;
            DefaultValue = defaultValue;
        }

        public Encoding Encoding { get; }

        public String DefaultValue { get; }

        #region IDataDeserializer

        /// <summary>
        /// A null size marks strings as variable length, so a DataReceiver over this deserializer
        /// starts at Size 0 and expects Size to be set, for example by a length prefix.
        /// </summary>
        Int32? IDataDeserializer<String>.FixedSize => null;

        public String Deserialize(ArraySegment<Byte> data)
        {
            // The text is decoded from exactly data.Count bytes starting at data.Offset.
            if (data.Count != 0)
            {
                return Encoding.GetString(data.Array, data.Offset, data.Count);
            }
            return DefaultValue;
        }

        #endregion

        public static StringDataDeserializer Default { get; } = new StringDataDeserializer(Utility.DefaultStringEncoding);
    }
}
