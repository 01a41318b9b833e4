/*
 * Passes a source's content through an IContentTransform when it is opened. The metadata is
 * transformed on every open, even when only metadata is asked for. The data stream goes to the
 * transform only when there is one. The transformed stream is returned in a wrapper that owns the
 * source stream until it is disposed.
 */
using System.IO;

namespace Dalledor.Http.Content
{
    /// <summary>
    /// Serves the content of another source passed through a transform, such as a minifier; the
    /// metadata is transformed too.
    /// </summary>
    public class TransformedContentSource : IContentSource
    {
        public TransformedContentSource(IContentSource contentSource, IContentTransform transform)
        {
            Verify.Argument.IsNotNull(contentSource, nameof(contentSource));
            Verify.Argument.IsNotNull(transform, nameof(transform));

            ContentSource = contentSource;
            Transform = transform;
        }

        public IContentSource ContentSource { get; }
        public IContentTransform Transform { get; }

        public IContentStream OpenContentStream(bool metadataOnly)
        {
            var source = ContentSource.OpenContentStream(metadataOnly);
            var metadata = Transform.TransformMetadata(source.Metadata);
            // With no data to transform, the source is released at once and the transform's
            // content step is never called with a null stream.
            if (metadataOnly || source.DataStream == null)
            {
                source.Dispose();
                return new ContentStream(null, metadata);
            }
            // The source is not disposed here, because the transformed stream may still read from
            // source.DataStream; the returned stream takes it over and disposes it.
            return new TransformedContentStream(source, Transform.TransformContent(source.DataStream), metadata);
        }

        /// <summary>
        /// Disposes the source stream together with the transformed one.
        /// </summary>
        private sealed class TransformedContentStream : ContentStream
        {
            private IContentStream _source;

            public TransformedContentStream(IContentStream source, Stream dataStream, ContentMetadata metadata)
                : base(dataStream, metadata)
            {
                _source = source;
            }

            protected override void Dispose(bool disposing)
            {
                // The base class's cleanup runs before the source is disposed; nulling _source
                // makes a repeated Dispose leave it alone.
                base.Dispose(disposing);
                if (disposing && _source != null)
                {
                    _source.Dispose();
                    _source = null;
                }
            }
        }
    }
}
