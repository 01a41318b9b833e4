/*
 * Immutable bundle of content type, entity tag and last-modified time; WriteTo writes each one to
 * the response only when it is present.
 */
using System;

namespace Dalledor.Http.Content
{
    public class ContentMetadata
    {
        public ContentMetadata(MimeType contentType = default(MimeType), string entityTag = null, DateTime? lastModified = null)
        {
            ContentType = contentType;
            EntityTag = entityTag;
            LastModified = lastModified;
        }

        public MimeType ContentType { get; }
        public string EntityTag { get; }
        public DateTime? LastModified { get; }

        public void WriteTo(IHttpListenerResponse response)
        {
            Verify.Argument.IsNotNull(response, nameof(response));

            // A MimeType that is not valid, including the default value, leaves the response's
            // content type untouched.
            if (ContentType.IsValid)
                response.ContentType = ContentType.ToString();

            if (LastModified.HasValue)
                response.AddHeader("Last-Modified", LastModified.Value.ToHttpFormat());

            // Null, empty or whitespace tags are skipped; any other tag goes through
            // EntityTag.Wrap before it is written.
            if (!string.IsNullOrWhiteSpace(EntityTag))
                response.AddHeader("ETag", Dalledor.Http.Content.EntityTag.Wrap(EntityTag, false));
        }
    }
}
