using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.CompilerServices;

namespace Dalledor.FFmpeg
{
    /// <summary>
    /// Represents output context.
    /// </summary>
    /// <remarks>
    /// Output context can be created in 4 different ways:
    /// 1. By specifying URL using "streamUrl" parameter
    /// 2. By specifying a <see cref="Stream"/> using "stream" parameter.
    /// 3. By specifying a <see cref="Stream"/> using "stream" and "leaveOpen" parameters.
    /// 4. By specifying an already created <see cref="IOContext"/>.
    /// </remarks>
    public unsafe partial class OutputContext : FormatContext
    {
        /// <summary>
        /// Fails if the native output format has no registered wrapper.
        /// </summary>
        internal OutputContext(OutputContextData data)
            : base(data, FormatContextMode.Output)
        {
            OutputFormat = Library.OutputFormats.GetFormatRequired(Pointer->oformat);
            Streams = new OutputMediaStreamsCollection(this);
            Chapters = new OutputContextChaptersCollection(this);
        }
    }

    public partial class OutputContext
    {
        /// <summary>
        /// Creates a new output context using specified stream URL.
        /// </summary>
        public OutputContext(string streamUrl, OutputContextOptions options = null)
            : this(OutputContextData.Open(streamUrl, options))
        {
        }

        /// <summary>
        /// Creates a new output context to the given <see cref="Stream"/>.
        /// </summary>
        public OutputContext(Stream stream, bool leaveOpen, OutputContextOptions options = null)
            : this(OutputContextData.Open(stream, leaveOpen, options))
        {
        }

        /// <summary>
        /// Creates a new output context to the given <see cref="Stream"/>.
        /// </summary>
        public OutputContext(Stream stream, OutputContextOptions options = null)
            : this(OutputContextData.Open(stream, true, options))
        {
        }

        /// <summary>
        /// Creates a new output context using specified <see cref="IOContext"/>.
        /// <see cref="IOContext"/> lifetime is managed by its owner.
        /// </summary>
        public OutputContext(IOContext ioContext, OutputContextOptions options = null)
            : this(OutputContextData.Open(ioContext, options))
        {
        }
    }

    public unsafe partial class OutputContext
    {
        /// <summary>
        /// Represents the output format of this context.
        /// </summary>
        public OutputFormat OutputFormat { get; }

        /// <summary>
        /// Represents the collection of all media streams for this context.
        /// </summary>
        public OutputMediaStreamsCollection Streams { get; }

        /// <summary>
        /// Provides the means to add chapters to output stream.
        /// </summary>
        public OutputContextChaptersCollection Chapters { get; }

        /// <summary>
        /// Indicates that output context header is written.
        /// </summary>
        public bool IsHeaderWritten { get; private set; }

        /// <summary>
        /// Indicates that output context trailer is written,
        /// and the context is finalized.
        /// </summary>
        public bool IsTrailerWritten { get; private set; }

        /// <summary>
        /// Enables/disables flushing the output bitstream after writing each packet.
        /// </summary>
        public bool FlushPackets
        {
            get => SafeGetPointer()->flush_packets != 0;
            set => SafeGetPointer()->flush_packets = value ? 1 : 0;
        }

        /// <summary>
        /// Writes header (extra data) to output stream.
        /// </summary>
        public void WriteHeader(IReadOnlyDictionary<string, string> options = null)
        {
            Verify.State.IsNotDisposed(this, IsDisposed);
            Verify.State.IsFalse(IsHeaderWritten, "Header is already written.");

            // Chapters with Header disposition must be attached to the native context before the
            // header is written, because the muxer reads them then.
            var appliedChapters = Chapters.Disposition == ChaptersDisposition.Header;

            if (appliedChapters)
                Chapters.Apply();

            // A null options dictionary becomes an empty native dictionary.
            var opts = Utility.AsUnmanagedDictionary(options);

            var result = WriteHeader(&opts);

            if (Library.IsError(result))
            {
                // The chapters are detached on failure, so a later retry can apply them again.
                if (appliedChapters)
                    Chapters.Cancel();

                throw Library.CreateException(result);
            }

            // Set only after a successful write. Dispose relies on it to decide whether a trailer
            // is still owed.
            IsHeaderWritten = true;

            for (var i = 0; i < Streams.Count; i++)
                Streams[i].NotifyHeaderWritten();

            // Container metadata is frozen once the header exists, since later changes would not
            // be written.
            _metadataPointer.IsReadOnly = true;

            OnHeaderWritten(EventArgs.Empty);
        }

        /// <summary>
        /// HeaderWritten event.
        /// </summary>
        public event EventHandler HeaderWritten;

        /// <summary>
        /// Fires the <see cref="HeaderWritten"/> event.
        /// </summary>
        private void OnHeaderWritten(EventArgs e) => HeaderWritten?.Invoke(this, e);

        /// <summary>
        /// TrailerWritten event.
        /// </summary>
        public event EventHandler TrailerWritten;

        /// <summary>
        /// Fires the <see cref="TrailerWritten"/> event.
        /// </summary>
        private void OnTrailerWritten(EventArgs e) => TrailerWritten?.Invoke(this, e);

        /// <summary>
        /// Releases the unmanaged resources used by this object and optionally releases the managed resources also.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            try
            {
                // A header without a trailer leaves an unfinished file, so dispose writes the
                // trailer. Errors from it still pass through the finally.
                if (IsHeaderWritten && !IsTrailerWritten)
                    WriteTrailer();

                // Runs before base dispose frees the native context.
                Chapters.Cleanup();
            }
            finally
            {
                base.Dispose(disposing);
            }
        }
    }
}
