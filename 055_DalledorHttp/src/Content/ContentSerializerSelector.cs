using System;
using System.Collections.Generic;
using System.Linq;

namespace Dalledor.Http.Content
{
    /// <summary>
    /// Picks the serializer for request bodies from Content-Type and for responses from Accept.
    /// The first serializer is the default: it serves a request that names no type, and "*/*".
    /// </summary>
    public class ContentSerializerSelector : IContentSerializerSelector
    {
        public ContentSerializerSelector(IEnumerable<IContentSerializer> contentSerializers)
        {
            Verify.Argument.IsNotNull(contentSerializers, nameof(contentSerializers));

            Serializers = contentSerializers.Where(s => s != null).ToArray();
        }

        public IReadOnlyList<IContentSerializer> Serializers { get; }

        private static string GetMediaType(string contentType)
        {
            var index = contentType.IndexOf(';');
            return (index < 0 ? contentType : contentType.Substring(0, index)).Trim();
        }

        private IContentSerializer Find(string mediaType)
        {
            if (mediaType == "*/*")
                return Serializers.FirstOrDefault();

            if (mediaType.EndsWith("/*", StringComparison.Ordinal))
            {
                var prefix = mediaType.Substring(0, mediaType.Length - 1);
                return Serializers.FirstOrDefault(s => s.ContentType.ToString().StartsWith(prefix, StringComparison.OrdinalIgnoreCase));
            }

            return Serializers.FirstOrDefault(s => string.Equals(s.ContentType.ToString(), mediaType, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// Null when the request names a type no serializer reads.
        /// </summary>
        public IContentSerializer SelectForInput(IHttpListenerRequest request)
        {
            Verify.Argument.IsNotNull(request, nameof(request));

            var contentType = request.ContentType;
            if (string.IsNullOrWhiteSpace(contentType))
                return Serializers.FirstOrDefault();

            return Find(GetMediaType(contentType));
        }

        /// <summary>
        /// Accepted types are tried from the highest q down; null when none of them is served.
        /// </summary>
        public IContentSerializer SelectForOutput(IHttpListenerRequest request)
        {
            Verify.Argument.IsNotNull(request, nameof(request));

            var header = request.Headers.Get("Accept");
            if (string.IsNullOrWhiteSpace(header))
                return Serializers.FirstOrDefault();

            foreach (var accepted in QValue.Parse(header).OrderByDescending(value => value.Q))
            {
                if (accepted.Q <= 0.0)
                    continue;

                var serializer = Find(accepted.Value);
                if (serializer != null)
                    return serializer;
            }
            return null;
        }
    }
}
