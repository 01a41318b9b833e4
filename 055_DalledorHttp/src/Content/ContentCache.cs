/*
 * Keeps one content holder per encoder offered by the selector, all built from a single content
 * source. Each request picks its encoder and gets that encoder's holder. The default encoder's
 * holder uses the Uncompressed cache type and every other encoder's holder uses Compressed.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Dalledor.Http.Content
{
    public class ContentCache
    {
        private readonly IContentEncoderSelector _contentEncoderSelector;
        /// <summary>
        /// Keys are the encoder instances from ContentEncoders. A duplicate there makes
        /// ToDictionary throw during construction, and an encoder returned by SelectOutputEncoder
        /// that is not a key makes the indexer at 218 throw KeyNotFoundException.
        /// </summary>
        private readonly Dictionary<IContentEncoder, IContent> _content;

        public ContentCache(IContentSource contentStreamSource, IContentEncoderSelector contentEncoderSelector, ContentCacheConfiguration configuration)
        {
            Verify.Argument.IsNotNull(contentStreamSource, nameof(contentStreamSource));
            Verify.Argument.IsNotNull(contentEncoderSelector, nameof(contentEncoderSelector));
            Verify.Argument.IsNotNull(configuration, nameof(configuration));

            _contentEncoderSelector = contentEncoderSelector;

            _content = contentEncoderSelector.ContentEncoders.ToDictionary
                (
                    e => e,
                    e =>
                    {
                        // The default encoder is identified by reference, not by equality or by
                        // its encoding name.
                        var cacheType = ReferenceEquals(e, contentEncoderSelector.DefaultContentEncoder)
                            ? configuration.Uncompressed
                            : configuration.Compressed;

                        return CreateContentCache(contentStreamSource, cacheType, e);
                    }
                );
        }

        private static IContent CreateContentCache(IContentSource source, ContentCacheType type, IContentEncoder contentEncoder)
        {
            switch (type)
            {
                case ContentCacheType.GC:
                    return new GcCachedContent(source, contentEncoder);
                case ContentCacheType.Lazy:
                    return new LazyCachedContent(source, contentEncoder);
                case ContentCacheType.Permanent:
                    // Permanent encodes the source at once, inside this constructor; GC and Lazy
                    // wait until the content is first needed.
                    return contentEncoder.Encode(source);
                default:
                    // An undefined enum value fails during construction rather than on a request.
                    throw new ArgumentException("Unknown cache type.", nameof(type));
            }
        }

        public IContent GetContent(IHttpListenerRequest request)
        {
            Verify.Argument.IsNotNull(request, nameof(request));

            var contentEncoder = _contentEncoderSelector.SelectOutputEncoder(request);
            return _content[contentEncoder];
        }
    }
}
