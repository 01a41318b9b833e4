using FFmpeg;
using System.Globalization;
using System.Runtime.CompilerServices;

namespace Dalledor.FFmpeg
{
    /// <summary>
    /// Represents an abstract media stream of any type.
    /// </summary>
    public abstract unsafe class MediaStream : IMediaStream
    {
        /// <summary>
        /// Wraps a native stream owned by the format context. It stays valid only while that
        /// context is not disposed.
        /// </summary>
        private readonly AVStream* _stream;
        private readonly StreamMetadataPointer _metadataPointer;

        private protected MediaStream(FormatContext formatContext, AVStream* stream)
        {
            _stream = stream;

            FormatContext = formatContext;
            Index = stream->index;
            // false: the codec parameters belong to the native stream and are not freed by this
            // wrapper.
            CodecParameters = Dalledor.FFmpeg.CodecParameters.Create(stream->codecpar, false);
            _metadataPointer = new StreamMetadataPointer(stream);

            switch (formatContext.Mode)
            {
                // Input streams are read-only; output streams stay editable until the header is
                // written.
                case FormatContextMode.Input:
                    CodecParameters.IsReadOnly = true;
                    _metadataPointer.IsReadOnly = true;
                    break;
                case FormatContextMode.Output:
                    break;
            }

            Metadata = new NativeDictionary(_metadataPointer, false);
            SideData = new MediaStreamSideDataCollection(this);
        }

        /// <summary>
        /// Format context that owns this stream.
        /// </summary>
        protected internal FormatContext FormatContext { get; }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        private protected AVStream* SafeGetPointer()
        {
            // Checks the owning context, since this wrapper has no dispose state of its own.
            Verify.State.IsNotDisposed(FormatContext, FormatContext.IsDisposed, "FormatContext is disposed.");
            return Pointer;
        }

        private protected bool IsMetadataReadOnly
        {
            get => _metadataPointer.IsReadOnly;
            set => _metadataPointer.IsReadOnly = value;
        }

        internal AVStream* Pointer => _stream;

        /// <inheritdoc/>
        public int Index { get; }

        /// <summary>
        /// Format-specific stream ID.
        /// </summary>
        public int Id => SafeGetPointer()->id;

        /// <summary>
        /// The time base in AVStream that has come from the container.
        /// </summary>
        public Rational TimeBase => new Rational(SafeGetPointer()->time_base);

        /// <summary>
        /// The number of frames in this stream if known or 0.
        /// </summary>
        public long FramesCount => SafeGetPointer()->nb_frames;

        /// <summary>
        /// Stream disposition - a combination of <see cref="FFmpeg.Disposition"/> values. Zero if unknown.
        /// </summary>
        public Disposition Disposition => (Disposition)SafeGetPointer()->disposition;

        /// <summary>
        /// Returns true if stream has specified disposition.
        /// </summary>
        public bool HasDisposition(Disposition disposition) =>
            (Disposition & disposition) == disposition;

        /// <summary>
        /// Sample aspect ratio (0 if unknown).
        /// </summary>
        public Rational SampleAspectRatio => new Rational(SafeGetPointer()->sample_aspect_ratio);

        /// <summary>
        /// Provides access to stream codec's context.
        /// </summary>
        public CodecParameters CodecParameters { get; }

        /// <summary>
        /// Provides access to metadata dictionary.
        /// </summary>
        public NativeDictionary Metadata { get; }

        /// <summary>
        /// Provides access to stream side data collection.
        /// </summary>
        public MediaStreamSideDataCollection SideData { get; }

        /// <summary>
        /// Returns a string representation of this object that can be useful for debugging purposes.
        /// </summary>
        public override string ToString() =>
            string.Format(CultureInfo.InvariantCulture, "{0}: {1} ({2})",
                Index,
                CodecParameters.MediaType,
                CodecParameters.CodecID);
    }
}
