/*
 * Settings for mapping content under a URI. Merge combines a parent and a child: root URIs are
 * joined parent first, and for each other setting the child's value wins unless it is unset (null,
 * or ContentCompression.Default).
 */
namespace Dalledor.Http.Content
{
    public class ContentMappingConfiguration
    {
        public static ContentMappingConfiguration Merge(ContentMappingConfiguration parent, ContentMappingConfiguration child)
        {
            // If either side is null, the other instance itself is returned rather than a copy,
            // and both null gives null.
            if (parent == null)
                return child;
            if (child == null)
                return parent;

            var rootUri = parent.RootUri;
            if (rootUri == null)
                rootUri = child.RootUri;
            else if (child.RootUri != null)
                rootUri += child.RootUri;

            // Default in the child means inherit from the parent, so the parent's value, possibly
            // Default too, is kept.
            var contentCompression = child.ContentCompression == ContentCompression.Default
                ? parent.ContentCompression
                : child.ContentCompression;

            var cacheControl = child.CacheControl ?? parent.CacheControl;
            var contentCacheConfiguration = child.ContentCacheConfiguration ?? parent.ContentCacheConfiguration;

            return new ContentMappingConfiguration
            (
                rootUri,
                cacheControl,
                contentCacheConfiguration,
                contentCompression
            );
        }

        public ContentMappingConfiguration(string rootUri = null, CacheControl cacheControl = null, ContentCacheConfiguration contentCacheConfiguration = null, ContentCompression contentCompression = ContentCompression.Default)
        {
            RootUri = rootUri;
            CacheControl = cacheControl;
            ContentCacheConfiguration = contentCacheConfiguration;
            ContentCompression = contentCompression;
        }

        public string RootUri { get; }
        public CacheControl CacheControl { get; }
        public ContentCacheConfiguration ContentCacheConfiguration { get; }
        public ContentCompression ContentCompression { get; }
    }
}
