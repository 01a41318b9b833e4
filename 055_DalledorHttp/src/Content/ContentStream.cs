/*
 * Pairs an optional data stream with content metadata and owns the stream: disposing it disposes
 * the stream and clears both properties.
 */
using System;
using System.IO;

namespace Dalledor.Http.Content
{
    public class ContentStream : IContentStream, IDisposable
    {
        public ContentStream(Stream dataStream, ContentMetadata metadata)
        {
            DataStream = dataStream;
            Metadata = metadata;
        }

        ~ContentStream()
        {
            // The finalizer passes false, so it touches neither property and leaves the stream to
            // its own cleanup.
            Dispose(false);
        }

        public ContentMetadata Metadata { get; private set; }
        public Stream DataStream { get; private set; }

        public bool IsDisposed { get; private set; }
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (DataStream != null)
                {
                    DataStream.Dispose();
                    DataStream = null;
                }
                Metadata = null;
            }
        }
        public void Dispose()
        {
            // Repeated Dispose calls do nothing; IsDisposed is set only after cleanup has
            // finished.
            if (IsDisposed)
                return;

            Dispose(true);
            GC.SuppressFinalize(this);
            IsDisposed = true;
        }
    }
}
