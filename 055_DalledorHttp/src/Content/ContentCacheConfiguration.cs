/*
 * Pairs the cache strategy for default-encoder content with the one for encoded content; both
 * default to GC, as does the shared Default instance.
 */
namespace Dalledor.Http.Content
{
    public class ContentCacheConfiguration
    {
        public static ContentCacheConfiguration Default { get; } = new ContentCacheConfiguration();

        public ContentCacheConfiguration(ContentCacheType uncompressed = ContentCacheType.GC, ContentCacheType compressed = ContentCacheType.GC)
        {
            Uncompressed = uncompressed;
            Compressed = compressed;
        }

        public ContentCacheType Uncompressed { get; }
        public ContentCacheType Compressed { get; }
    }
}
