/*
 * Holds a response body that is already in memory as a byte segment and writes it to an HTTP
 * listener response. Both send methods first emit a Content-Encoding header, unless the encoding
 * counts as default, and then any metadata headers; Send then also sets the length and writes the
 * bytes.
 */
using System;

namespace Dalledor.Http.Content
{
    public class ArrayContent : IContent
    {
        public ArrayContent(byte[] content, string contentEncoding, ContentMetadata contentMetadata)
        {
            Verify.Argument.IsNotNull(content, nameof(content));

            // The segment covers the whole array, from offset 0 to the array's length.
            Content = new ArraySegment<byte>(content);
            ContentEncoding = contentEncoding;
            ContentMetadata = contentMetadata;
        }

        public ArrayContent(ArraySegment<byte> content, string contentEncoding, ContentMetadata contentMetadata)
        {
            Content = content;
            ContentEncoding = contentEncoding;
            ContentMetadata = contentMetadata;
        }

        protected ArraySegment<byte> Content { get; }
        public string ContentEncoding { get; }
        public ContentMetadata ContentMetadata { get; }

        private void SendHeadersCore(IHttpListenerResponse response)
        {
            if (!ContentEncoderExtensions.IsDefaultEncoding(ContentEncoding))
                response.AddHeader("Content-Encoding", ContentEncoding);
            // With null metadata, no Content-Type, Last-Modified or ETag header is written.
            ContentMetadata?.WriteTo(response);
        }

        public void SendHeaders(IHttpListenerResponse response)
        {
            Verify.Argument.IsNotNull(response, nameof(response));

            SendHeadersCore(response);
        }

        public void Send(IHttpListenerResponse response)
        {
            Verify.Argument.IsNotNull(response, nameof(response));

            SendHeadersCore(response);

            // The length is set even for an empty body, so zero is announced explicitly and only
            // the write is skipped.
            response.ContentLength = Content.Count;

            if (Content.Count > 0)
                response.OutputStream.Write(Content.Array, Content.Offset, Content.Count);
        }
    }
}
