/*
 * Turns a content stream into in-memory ArrayContent through an encoder, and announces an
 * encoder's Content-Encoding header. Encode with a source opens the full stream, encodes it and
 * disposes the stream. Encode with a stream reads the input straight into an array when the
 * encoder does not transform it. Otherwise it collects the encoder's output in a MemoryStream that
 * is presized from the remaining input when that input is seekable.
 */
using System;
using System.IO;

namespace Dalledor.Http.Content
{
    public static class ContentEncoderExtensions
    {
        /// <summary>
        /// "identity", null, empty or whitespace count as default; the comparison is
        /// case-sensitive, so "Identity" is not default.
        /// </summary>
        public static bool IsDefaultEncoding(this string contentEncoding)
        {
            return contentEncoding == "identity" || string.IsNullOrWhiteSpace(contentEncoding);
        }

        private static MemoryStream CreateOptimalBufferStream(IContentEncoder contentEncoder, IContentStream contentStream)
        {
            // Zero capacity for default encodings, whose data is read straight into an array
            // instead of going through this buffer.
            if (contentEncoder.ContentEncoding == "identity" || string.IsNullOrWhiteSpace(contentEncoder.ContentEncoding))
                return new MemoryStream(0);

            var dataStream = contentStream.DataStream;
            if (dataStream == null)
                return new MemoryStream(0);

            if (dataStream.CanSeek)
            {
                try
                {
                    // The capacity is the unread byte count. For example, Length 1000 at Position
                    // 200 reserves 800 bytes.
                    return new MemoryStream((int)(dataStream.Length - dataStream.Position));
                }
                catch (NotSupportedException)
                {
                }
            }

            return new MemoryStream();
        }

        public static IContent Encode(this IContentEncoder contentEncoder, IContentStream contentStream)
        {
            Verify.Argument.IsNotNull(contentEncoder, nameof(contentEncoder));
            Verify.Argument.IsNotNull(contentStream, nameof(contentStream));

            // NOTE: an identity encoder doesn't transform the stream at all.
            if (contentEncoder is IdentityContentEncoder)
                return new ArrayContent(contentStream.DataStream.ReadToEnd(4096), contentEncoder.ContentEncoding, contentStream.Metadata);

            using (var bufferStream = CreateOptimalBufferStream(contentEncoder, contentStream))
            {
                // The wrapper is disposed before ToArray, so the encoder has written its final
                // bytes. MemoryStream.ToArray still works if the wrapper also closed bufferStream.
                using (var outputStream = contentEncoder.WrapOutputStream(bufferStream))
                {
                    // NOTE: this is an optimization that can allow reading to the array
                    // in one pass instead of writing then to another stream then
                    // coping data to an array.
                    if (ReferenceEquals(outputStream, bufferStream))
                        return new ArrayContent(contentStream.DataStream.ReadToEnd(4096), contentEncoder.ContentEncoding, contentStream.Metadata);

                    // Copies from the current position of the data stream to its end.
                    contentStream.DataStream.CopyTo(outputStream);
                }
                return new ArrayContent(bufferStream.ToArray(), contentEncoder.ContentEncoding, contentStream.Metadata);
            }
        }

        public static IContent Encode(this IContentEncoder contentEncoder, IContentSource contentSource)
        {
            Verify.Argument.IsNotNull(contentEncoder, nameof(contentEncoder));
            Verify.Argument.IsNotNull(contentSource, nameof(contentSource));

            // Opens with metadataOnly false to get the data, and disposes that stream once
            // encoding is done.
            using (var contentStream = contentSource.OpenContentStream(false))
                return contentEncoder.Encode(contentStream);
        }

        public static void Notify(this IContentEncoder contentEncoder, IHttpListenerResponse response)
        {
            Verify.Argument.IsNotNull(contentEncoder, nameof(contentEncoder));
            Verify.Argument.IsNotNull(response, nameof(response));

            // An identity encoder, or any encoder whose encoding counts as default, adds no
            // header.
            if (contentEncoder is IdentityContentEncoder)
                return;
            var contentEncoding = contentEncoder.ContentEncoding;
            if (IsDefaultEncoding(contentEncoding))
                return;
            response.AddHeader("Content-Encoding", contentEncoding);
        }
    }
}
