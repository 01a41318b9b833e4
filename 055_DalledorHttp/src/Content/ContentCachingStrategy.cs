/*
 * Two IContent wrappers used by ContentCache that run the encoder over the source on first need
 * and delegate headers and body to the result. GcCachedContent keeps the result only through a
 * weak reference, so it encodes again after the garbage collector frees it. LazyCachedContent
 * keeps the first result, even a null one, for its lifetime. Both recheck under a lock so that
 * threads arriving together on the first request encode only once.
 */
using System;

namespace Dalledor.Http.Content
{
    internal sealed class GcCachedContent : IContent
    {
        private readonly object _syncRoot = new object();
        /// <summary>
        /// Null before the first encode and whenever the encoder returned null, so a null result is
        /// tried again on the next call.
        /// </summary>
        private WeakReference<IContent> _content;

        public GcCachedContent(IContentSource contentSource, IContentEncoder contentEncoder)
        {
            Verify.Argument.IsNotNull(contentSource, nameof(contentSource));
            Verify.Argument.IsNotNull(contentEncoder, nameof(contentEncoder));

            ContentSource = contentSource;
            ContentEncoder = contentEncoder;
        }

        private IContentSource ContentSource { get; }
        private IContentEncoder ContentEncoder { get; }

        public string ContentEncoding => ContentEncoder.ContentEncoding;

        /// <summary>
        /// Reading the metadata alone triggers a full encode when nothing is cached.
        /// </summary>
        public ContentMetadata ContentMetadata => GetContent()?.ContentMetadata;

        private IContent GetContent(bool updateCacheIfNeeded = true)
        {
            // The field is copied to a local so that the null check and TryGetTarget see the same
            // reference.
            var cached = _content;
            IContent content;
            if (cached == null || !cached.TryGetTarget(out content))
            {
                // With false, only an already-cached result is returned and no encoding runs.
                if (!updateCacheIfNeeded)
                    return null;

                lock (_syncRoot)
                {
                    cached = _content;
                    // Rechecked under the lock because another thread may have stored a live
                    // result while this one waited.
                    if (cached == null || !cached.TryGetTarget(out content))
                    {
                        content = ContentEncoder.Encode(ContentSource);
                        // The local strong reference keeps the new content alive until it is
                        // returned, even if a collection clears the weak reference right away.
                        _content = content != null ? new WeakReference<IContent>(content) : null;
                    }
                }
            }
            return content;
        }

        public void SendHeaders(IHttpListenerResponse response)
        {
            Verify.Argument.IsNotNull(response, nameof(response));

            // When encoding yields null, nothing is written to the response.
            GetContent()?.SendHeaders(response);
        }

        public void Send(IHttpListenerResponse response)
        {
            Verify.Argument.IsNotNull(response, nameof(response));

            GetContent()?.Send(response);
        }
    }

    internal sealed class LazyCachedContent : IContent
    {
        private readonly object _syncRoot = new object();
        private IContent _content;
        /// <summary>
        /// Kept apart from _content so that a null encoding result also counts as cached and is
        /// never retried.
        /// </summary>
        private bool _isCached;

        public LazyCachedContent(IContentSource contentSource, IContentEncoder contentEncoder)
        {
            Verify.Argument.IsNotNull(contentSource, nameof(contentSource));
            Verify.Argument.IsNotNull(contentEncoder, nameof(contentEncoder));

            ContentSource = contentSource;
            ContentEncoder = contentEncoder;
        }

        private IContentSource ContentSource { get; }
        private IContentEncoder ContentEncoder { get; }

        public string ContentEncoding => ContentEncoder.ContentEncoding;

        public ContentMetadata ContentMetadata => GetContent()?.ContentMetadata;

        private IContent GetContent(bool updateCacheIfNeeded = true)
        {
            if (!_isCached)
            {
                lock (_syncRoot)
                {
                    // Rechecked inside the lock so that only the first thread through encodes.
                    // Unlike GcCachedContent, the updateCacheIfNeeded test is made while holding
                    // the lock.
                    if (!_isCached)
                    {
                        if (!updateCacheIfNeeded)
                            return null;

                        _content = ContentEncoder.Encode(ContentSource);
                        // Set only after _content is assigned, because callers that see true skip
                        // the lock and read _content directly.
                        _isCached = true;
                    }
                }
            }
            return _content;
        }

        public void SendHeaders(IHttpListenerResponse response)
        {
            Verify.Argument.IsNotNull(response, nameof(response));

            GetContent()?.SendHeaders(response);
        }

        public void Send(IHttpListenerResponse response)
        {
            Verify.Argument.IsNotNull(response, nameof(response));

            GetContent()?.Send(response);
        }
    }
}
