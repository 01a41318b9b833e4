/*
 * Decides whether a request's conditional headers allow a not-modified reply for content with the
 * given metadata.
 */
using System;

namespace Dalledor.Http.Content
{
    public static class HttpListenerRequestExtensions
    {
        public static bool CanReplyNotModified(this IHttpListenerRequest request, [CanBeNull] ContentMetadata contentMetadata)
        {
            Verify.Argument.IsNotNull(request, nameof(request));
            if (contentMetadata == null)
            {
                return false;
            }
            var statusUpdated = false;
            // An entity tag is checked only when both the content and the request carry one, and a
            // mismatch ends the check with false.
            if (!string.IsNullOrEmpty(contentMetadata.EntityTag))
            {
                var value = request.Headers.Get(EntityTag.RequestHeader);
                if (!string.IsNullOrEmpty(value))
                {
                    if (!EntityTag.Match(value, contentMetadata.EntityTag))
                    {
                        return false;
                    }
                    statusUpdated = true;
                }
            }
            var statusNotModifiedSet = false;
            // An If-Modified-Since value that cannot be parsed rules out a not-modified reply
            // rather than being ignored.
            if (contentMetadata.LastModified.HasValue)
            {
                var value = request.Headers.Get("If-Modified-Since");
                if (!string.IsNullOrWhiteSpace(value))
                {
                    DateTime ifModifiedSince;
                    if (!DateTimeExtensions.TryParseHttpFormat(value, out ifModifiedSince))
                    {
                        return false;
                    }
                    // A resource modified after the client's date must be sent in full; equal
                    // times still allow not modified. Compared as Last-Modified is sent: in UTC,
                    // to the whole second.
                    DateTimeExtensions.TryParseHttpFormat(contentMetadata.LastModified.Value.ToHttpFormat(), out var lastModified);
                    if (lastModified > ifModifiedSince)
                    {
                        return false;
                    }
                    statusNotModifiedSet = true;
                }
            }
            // The result is true only when at least one condition was present and every present
            // condition passed. For example, a matching If-None-Match with no If-Modified-Since
            // gives true, and a request with neither header gives false.
            return statusUpdated || statusNotModifiedSet;
        }
    }
}
