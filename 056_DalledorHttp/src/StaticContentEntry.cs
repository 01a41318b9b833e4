/*
 * Pairs a content source name with its ContentMetadata in an immutable entry, and neither value is
 * checked for null.
 */
using Dalledor.Http.Content;

namespace Dalledor.Http
{
    internal sealed class StaticContentEntry
    {
        public StaticContentEntry(string contentSourceName, ContentMetadata contentMetadata)
        {
            ContentSourceName = contentSourceName;
            ContentMetadata = contentMetadata;
        }

        public string ContentSourceName { get; }

        public ContentMetadata ContentMetadata { get; }
    }
}
