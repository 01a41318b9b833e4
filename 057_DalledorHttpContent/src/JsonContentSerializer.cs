/*
 * Writes objects to a stream as JSON and reads them back, using UTF-8 and a configurable buffer
 * size. Both directions wrap the caller's stream in a text reader or writer that leaves it open,
 * and each call builds its JSON.NET serializer through an overridable factory.
 */
namespace Dalledor.Http.Content
{
    using System;
    using System.IO;
    using System.Text;
    using Newtonsoft.Json;

    public class JsonContentSerializer : IContentSerializer
    {
        private int _bufferSize = 4096;

        [NotNull]
        public Encoding ContentEncoding { get; } = new UTF8Encoding(false);

        public MimeType ContentType => MimeType.Application.Json;

        /// <exception cref="ArgumentException"/>
        public Int32 BufferSize
        {
            get { return _bufferSize; }
            set
            {
                // Zero and negative sizes are rejected with an ArgumentException, so a readable
                // value is always at least one.
                Verify.Argument.IsPositive(value, nameof(value));
                _bufferSize = value;
            }
        }

        /// <summary>Creates a serializer.</summary>
        protected virtual JsonSerializer CreateSerializer(object content)
        {
            // Returns a fresh default-configured serializer on each call; subclasses can override
            // this to choose settings per content object.
            return JsonSerializer.CreateDefault();
        }

        /// <summary>Creates a deserializer.</summary>
        protected virtual JsonSerializer CreateDeserializer(Type contentType)
        {
            return JsonSerializer.CreateDefault();
        }

        public void Serialize(Stream outputStream, Object content)
        {
            Verify.Argument.IsNotNull(outputStream, nameof(outputStream));
            Verify.Argument.IsNotNull(content, nameof(content));
            // The writer leaves the caller's stream open, and disposing it at the end of the block
            // flushes the buffered JSON into that stream.
            using (StreamWriter writer = new StreamWriter(outputStream, ContentEncoding, BufferSize, true))
            {
                CreateSerializer(content).Serialize(writer, content);
            }
        }

        public Object Deserialize(Stream inputStream, Type contentType)
        {
            Verify.Argument.IsNotNull(inputStream, nameof(inputStream));
            Verify.Argument.IsNotNull(contentType, nameof(contentType));
            // Byte order mark detection is off, so input is always decoded as UTF-8, and the
            // caller's stream stays open afterwards.
            using (StreamReader reader = new StreamReader(inputStream, ContentEncoding, false, BufferSize, true))
            {
                return CreateDeserializer(contentType).Deserialize(reader, contentType);
            }
        }
    }
}
