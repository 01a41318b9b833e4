/*
 * Serves a file from disk as content, with optional metadata fixed at construction.
 */
using System.IO;

namespace Dalledor.Http.Content
{
    public class FileContentSource : IContentSource
    {
        /// <summary>
        /// Returns null when the file does not exist. Otherwise the MIME type comes from the file
        /// name and the last modified time is the file's local last write time.
        /// </summary>
        public static ContentMetadata GetDefaultMetadata(string fileName)
        {
            Verify.Argument.IsNeitherNullNorWhitespace(fileName, nameof(fileName));

            var file = new FileInfo(fileName);
            if (!file.Exists)
            {
                return null;
            }

            return new ContentMetadata(MimeType.FromResourceName(fileName), lastModified: file.LastWriteTime);
        }

        public FileContentSource(string fileName, ContentMetadata contentMetadata = null)
        {
            Verify.Argument.IsNeitherNullNorWhitespace(fileName, nameof(fileName));
            
            FileName = fileName;
            ContentMetadata = contentMetadata;
        }

        protected string FileName { get; }

        protected ContentMetadata ContentMetadata { get; }

        /// <summary>
        /// With metadataOnly set, no file is opened and the content stream is null. Otherwise the
        /// file is opened read-only and shared for reading, and opening throws if the file is
        /// missing.
        /// </summary>
        public IContentStream OpenContentStream(bool metadataOnly) => 
            new ContentStream(metadataOnly ? null : new FileStream(FileName, FileMode.Open, FileAccess.Read, FileShare.Read), ContentMetadata);
    }
}
