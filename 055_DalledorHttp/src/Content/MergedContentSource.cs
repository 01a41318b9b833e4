/*
 * Concatenates several content sources into one in-memory stream and merges their metadata. Each
 * source is opened and disposed in turn inside the loop, so the result holds copied bytes and no
 * source stream stays open. When metadataOnly is set, no buffer is made, only the metadata is
 * gathered, and the returned data stream is null.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Dalledor.Http.Content
{
    /// <summary>
    /// Serves the contents of several sources one after another, with a delimiter between them.
    /// The metadata takes the content type of the first source and the latest modification time.
    /// </summary>
    public class MergedContentSource : IContentSource
    {
        public MergedContentSource(IEnumerable<IContentSource> contentSources, string delimiter = null)
        {
            Verify.Argument.IsNotNull(contentSources, nameof(contentSources));

            // ToArray takes a snapshot, so later changes to the passed sequence do not reach this
            // source.
            ContentSources = contentSources.ToArray();
            Delimiter = delimiter;
        }

        public IReadOnlyList<IContentSource> ContentSources { get; }
        public string Delimiter { get; }

        public IContentStream OpenContentStream(bool metadataOnly)
        {
            var contentType = default(MimeType);
            DateTime? lastModified = null;
            var dataStream = metadataOnly ? null : new MemoryStream();
            // A null or empty delimiter becomes an empty array, so the write between sources adds
            // no bytes.
            var delimiter = string.IsNullOrEmpty(Delimiter) ? new byte[0] : System.Text.Encoding.UTF8.GetBytes(Delimiter);

            for (var i = 0; i < ContentSources.Count; i++)
            {
                using (var contentStream = ContentSources[i].OpenContentStream(metadataOnly))
                {
                    var metadata = contentStream.Metadata;
                    if (metadata != null)
                    {
                        // The first valid type wins and sources after it cannot change it; for
                        // types default, text/css and text/plain, the result is text/css.
                        if (!contentType.IsValid)
                            contentType = metadata.ContentType;
                        // Keeps the latest time, and sources without one are skipped; if no source
                        // has a time, the result has none.
                        if (metadata.LastModified.HasValue && (!lastModified.HasValue || metadata.LastModified.Value > lastModified.Value))
                            lastModified = metadata.LastModified;
                    }
                    if (dataStream != null && contentStream.DataStream != null)
                    {
                        // The index decides, not whether data was written earlier: if the first
                        // source has no data stream, the second source's data begins with a
                        // delimiter. A source without data in the middle leaves a single delimiter
                        // between its neighbours.
                        if (i > 0)
                            dataStream.Write(delimiter, 0, delimiter.Length);
                        contentStream.DataStream.CopyTo(dataStream);
                    }
                }
            }

            // The copies leave the position at the end, so it is rewound for the reader to start
            // at the first byte.
            dataStream?.Seek(0, SeekOrigin.Begin);
            return new ContentStream(dataStream, new ContentMetadata(contentType, lastModified: lastModified));
        }
    }
}
