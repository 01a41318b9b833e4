/*
 * Describes a serializer's output on an HTTP response. Notify always sets Content-Type. When the
 * serializer has an encoding, Notify adds a charset parameter to that header and also sets the
 * response's ContentEncoding to the same encoding.
 */
namespace Dalledor.Http.Content.Serialization
{
    public static class ContentSerializerExtensions
    {
        /// <summary>
        /// Writes the serializer's media type and character set to the response headers, e.g.
        /// "application/json; charset=utf-8".
        /// </summary>
        public static void Notify(this IContentSerializer contentSerializer, IHttpListenerResponse response)
        {
            Verify.Argument.IsNotNull(contentSerializer, nameof(contentSerializer));
            Verify.Argument.IsNotNull(response, nameof(response));

            var contentEncoding = contentSerializer.ContentEncoding;
            // WebName is the encoding's registered name, for example utf-8 for UTF8Encoding;
            // without an encoding, the header holds only the bare media type.
            response.ContentType = contentEncoding == null
                ? contentSerializer.ContentType.ToString()
                : contentSerializer.ContentType + "; charset=" + contentEncoding.WebName;
            if (contentEncoding != null)
                response.ContentEncoding = contentEncoding;
        }
    }
}
