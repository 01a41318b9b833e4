using System;
using System.ComponentModel;
using System.IO;
using System.Runtime.CompilerServices;
using System.Threading;
using Dalledor.FFmpeg.Common;

namespace Dalledor.FFmpeg
{
    /// <summary>
    /// Input (demuxing, reading from the URL or stream) format context.
    /// </summary>
    public sealed unsafe partial class InputContext : FormatContext
    {
        /// <summary>
        /// Null means pause support is not known.
        /// </summary>
        private bool? _pauseSupported;
        /// <summary>
        /// Serial captured for the current read; the interrupt cancels when it differs from
        /// _serial.
        /// </summary>
        private int _readSerial;
        /// <summary>
        /// Bumped by CancelCurrentIOOperation; only ever incremented.
        /// </summary>
        private int _serial;

        /// <summary>
        /// Occurs when metadata (e.g. information from the stream header) updates.<br/>
        /// NOTE: this event is raised only when reading from the streams (see <see cref="ReadPacket"/>, <see cref="ReadPacketAsync"/>)
        /// </summary>
        public event EventHandler MetadataUpdated;
        private void OnMetadataUpdated(EventArgs e) => MetadataUpdated?.Invoke(this, e);

        /// <summary>
        /// Private opening helpers used by the constructors; they run without progress or
        /// cancellation.
        /// </summary>
        private static InputContextData Open(string streamUrl, InputContextOptions? options)
        {
            var data = new InputContextData(streamUrl, options);
            // Opening happens before the base constructor runs, so a failure throws before any
            // wrapper exists.
            data.Open(null, default);
            return data;
        }

        private static InputContextData Open(Stream stream, bool leaveOpen, InputContextOptions? options)
        {
            // The stream checks here repeat the public factory's so constructor callers get the
            // same argument errors.
            Verify.Argument.IsNotNull(stream, nameof(stream));
            Verify.Argument.IsTrue(stream.CanRead, nameof(stream), "Readable stream is required.");

            var data = new InputContextData(stream, leaveOpen, options);
            data.Open(null, default);
            return data;
        }

        private static InputContextData Open(IOContext ioContext, InputContextOptions? options)
        {
            Verify.Argument.IsNotNull(ioContext, nameof(ioContext));
            Verify.Argument.IsFalse(ioContext.IsDisposed, nameof(ioContext), "Specified IO context is disposed.");
            // An IO context can belong to only one format context, because the base constructor
            // sets its owner.
            Verify.Argument.IsTrue(ioContext.Owner == null, nameof(ioContext), "Specified IO context belongs to a different FormatContext.");

            var data = new InputContextData(ioContext, options);
            data.Open(null, default);
            return data;
        }

        /// <summary>
        /// Opens input stream (like files, network streams) by its URL to read from it.
        /// </summary>
        /// <param name="streamUrl">Input stream URL.</param>
        /// <param name="options">Options for opening stream.</param>
        /// <param name="progress">Opening progress reporting callback.</param>
        /// <param name="cancellationToken">Token to observe for cancellation requests.</param>
        /// <remarks>
        /// This method opens the input stream with its URL. Stream should already exists and be readable.
        /// Use <see cref="OutputContext"/> class to crate and write to new streams (e.g. to files) via their URL.
        /// </remarks>
        /// <returns>Prepared input context instance.</returns>
        /// <exception cref="FFmpegException"/>
        /// <exception cref="OperationCanceledException"/>
        /// <exception cref="TimeoutException"/>
        public static InputContext Open(string streamUrl, InputContextOptions? options = null, IProgress<InputContextOpenProgress>? progress = null, CancellationToken cancellationToken = default)
        {
            var data = new InputContextData(streamUrl, options);
            // Progress and cancellation are observed only during opening; the returned context
            // does not keep the token.
            data.Open(progress, cancellationToken);
            return new InputContext(data);
        }

        /// <summary>
        /// Opens input stream to read from it.
        /// </summary>
        /// <param name="stream">Input stream to read from.</param>
        /// <param name="options">Options for opening stream.</param>
        /// <param name="progress">Opening progress reporting callback.</param>
        /// <param name="cancellationToken">Token to observe for cancellation requests.</param>
        /// <remarks>
        /// Please note that stream will be disposed when <see cref="InputContext"/> will be disposed.<br/>
        /// Use alternate method to keep stream alive on disposing its context.
        /// </remarks>
        /// <returns>Prepared input context instance.</returns>
        /// <exception cref="FFmpegException"/>
        /// <exception cref="OperationCanceledException"/>
        /// <exception cref="TimeoutException"/>
        /// <exception cref="ArgumentNullException"><paramref name="stream"/> is <see langword="null"/>.</exception>
        /// <exception cref="ArgumentException"><paramref name="stream"/> is not readable.</exception>
        public static InputContext Open(Stream stream, InputContextOptions? options = null, IProgress<InputContextOpenProgress>? progress = null, CancellationToken cancellationToken = default)
        {
            Verify.Argument.IsNotNull(stream, nameof(stream));
            Verify.Argument.IsTrue(stream.CanRead, nameof(stream), "Readable stream is required.");

            // This overload always passes ownership of the stream, so disposing the context
            // disposes the stream.
            var data = new InputContextData(stream, true, options);
            data.Open(progress, cancellationToken);
            return new InputContext(data);
        }

        /// <summary>
        /// Opens input stream to read from it.
        /// </summary>
        /// <param name="stream">Input stream to read from.</param>
        /// <param name="leaveOpen">
        /// Value that determines that stream should be left open after disposing <see cref="InputContext"/> or freeing <see cref="IOContext"/>.<br/>
        /// Setting it to <see langword="true"/> allows to reuse stream even for sequential reading.
        /// </param>
        /// <param name="options">Options for opening stream.</param>
        /// <param name="progress">Opening progress reporting callback.</param>
        /// <param name="cancellationToken">Token to observe for cancellation requests.</param>
        /// <returns>Prepared input context instance.</returns>
        /// <exception cref="FFmpegException"/>
        /// <exception cref="OperationCanceledException"/>
        /// <exception cref="TimeoutException"/>
        /// <exception cref="ArgumentNullException"><paramref name="stream"/> is <see langword="null"/>.</exception>
        /// <exception cref="ArgumentException"><paramref name="stream"/> is not readable.</exception>
        public static InputContext Open(Stream stream, bool leaveOpen, InputContextOptions? options = null, IProgress<InputContextOpenProgress>? progress = null, CancellationToken cancellationToken = default)
        {
            Verify.Argument.IsNotNull(stream, nameof(stream));
            Verify.Argument.IsTrue(stream.CanRead, nameof(stream), "Readable stream is required.");

            var data = new InputContextData(stream, leaveOpen, options);
            data.Open(progress, cancellationToken);
            return new InputContext(data);
        }

        /// <summary>
        /// Opens custom IO context to read from it.
        /// </summary>
        /// <param name="ioContext">Context of the IO device.</param>
        /// <param name="options">Custom options for the container.</param>
        /// <param name="progress">Opening progress reporting callback.</param>
        /// <param name="cancellationToken">Token to observe for cancellation requests.</param>
        /// <returns>Prepared input context instance.</returns>
        /// <exception cref="FFmpegException"/>
        /// <exception cref="OperationCanceledException"/>
        /// <exception cref="TimeoutException"/>
        public static InputContext Open(IOContext ioContext, InputContextOptions? options = null, IProgress<InputContextOpenProgress>? progress = null, CancellationToken cancellationToken = default)
        {
            Verify.Argument.IsNotNull(ioContext, nameof(ioContext));
            Verify.Argument.IsFalse(ioContext.IsDisposed, nameof(ioContext), "Specified IO context is disposed.");
            Verify.Argument.IsTrue(ioContext.Owner == null, nameof(ioContext), "Specified IO context belongs to a different FormatContext.");

            var data = new InputContextData(ioContext, options);
            data.Open(progress, cancellationToken);
            return new InputContext(data);
        }

        /// <summary>
        /// Opens input stream (like files, network streams) by its URL to read from it.
        /// </summary>
        /// <param name="streamUrl">Input stream URL.</param>
        /// <param name="options">Options for opening stream.</param>
        /// <remarks>
        /// This method opens the input stream with its URL. Stream should already exists and be readable.<br/>
        /// Use <see cref="OutputContext"/> class to crate and write to new streams (e.g. to files) via their URL.
        /// </remarks>
        /// <exception cref="FFmpegException"/>
        public InputContext(string streamUrl, InputContextOptions? options = null) : this(Open(streamUrl, options)) { }

        /// <summary>
        /// Opens input stream to read from it.
        /// </summary>
        /// <param name="stream">Input stream to read from.</param>
        /// <param name="options">Options for opening stream.</param>
        /// <remarks>Please note that it will dispose stream when <see cref="InputContext"/> will be disposed.</remarks>
        /// <exception cref="FFmpegException"/>
        /// <exception cref="ArgumentNullException"><paramref name="stream"/> is <see langword="null"/>.</exception>
        /// <exception cref="ArgumentException"><paramref name="stream"/> is not readable.</exception>
        public InputContext(Stream stream, InputContextOptions? options = null) : this(Open(stream, true, options)) { }

        /// <summary>
        /// Opens input stream to read from it.
        /// </summary>
        /// <param name="stream">Input stream to read from.</param>
        /// <param name="leaveOpen">
        /// Value that determines that stream should be left open after disposing <see cref="InputContext"/> or freeing <see cref="IOContext"/>.<br/>
        /// Setting it to <see langword="true"/> allows to reuse stream even for sequential reading.
        /// </param>
        /// <param name="options">Options for opening stream.</param>
        /// <exception cref="FFmpegException"/>
        /// <exception cref="ArgumentNullException"><paramref name="stream"/> is <see langword="null"/>.</exception>
        /// <exception cref="ArgumentException"><paramref name="stream"/> is not readable.</exception>
        public InputContext(Stream stream, bool leaveOpen, InputContextOptions? options = null) : this(Open(stream, leaveOpen, options)) { }

        /// <summary>
        /// /// Opens custom IO context to read from it.
        /// </summary>
        /// <param name="ioContext">Context of the IO device.</param>
        /// <param name="options">Custom options for the container.</param>
        /// <exception cref="FFmpegException"/>
        public InputContext(IOContext ioContext, InputContextOptions? options = null) : this(Open(ioContext, options)) { }

        /// <summary>
        /// Shared constructor: wraps already-opened data, then snapshots format, streams and
        /// chapters from the native context.
        /// </summary>
        private InputContext(InputContextData data)
            : base(data, FormatContextMode.Input)
        {
            // A required lookup, so an unknown demuxer throws here instead of leaving Format null.
            Format = Library.InputFormats.GetFormatRequired(Pointer->iformat);

            // Streams found after this point are added later by the streams collection, not here.
            Streams = new InputContextStreamsCollection(this);

            // Chapters are read once here and never refreshed afterwards.
            Chapters = new InputContextChaptersCollection(this);

            // Pause and realtime state are copied from the open result; IsRealtime cannot change
            // afterwards.
            _pauseSupported = data.SupportsPause;
            IsPaused = data.IsPaused;
            IsRealtime = data.IsRealtime;

            if (Interrupt != null)
                Interrupt.Cancel += OnCancelCheck;
        }

        /// <summary>
        /// Format that is associated with input stream (e.g. "mp4").<br/>
        /// NOTE: see <see cref="InputMediaStream"/> to get format of a specific stream.
        /// </summary>
        public InputFormat Format { get; }

        /// <summary>
        /// Readable streams index that are associated with this context.<br/>
        /// Obtained from the container header or estimated by the library if they were missing.
        /// </summary>
        public InputContextStreamsCollection Streams { get; }

        /// <summary>
        /// Chapters (if any) associated with this container.
        /// </summary>
        public InputContextChaptersCollection Chapters { get; }

        /// <summary>
        /// Indication that how duration is estimated: from stream, from metadata, etc.
        /// </summary>
        /// <remarks>
        /// The official (<i>de facto</i>) name for this property is <c>duration_estimation_method</c>.
        /// </remarks>
        public DurationEstimationMethod DurationEstimationMethod => (DurationEstimationMethod)SafeGetPointer()->duration_estimation_method;

        /// <summary>
        /// Indication that input stream has the real-time (i.e. captured with the camera, etc.) nature.
        /// </summary>
        public bool IsRealtime { get; }

        #region Time properties

        /// <summary>
        /// Container timestamp (position) of the first packet.
        /// </summary>
        public TimeSpan StartTime => Utility.TimeToTimeSpan(SafeGetPointer()->start_time);

        /// <summary>
        /// Container timestamp (position) of the first packet in microseconds.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        public long StartTimeRaw => SafeGetPointer()->start_time;

        /// <summary>
        /// Estimated duration of a container.
        /// </summary>
        /// <remarks>
        /// Duration may not be necessarily the same for a whole (embedded in container) streams.<br/>
        /// Use this property <u>only if</u> you need an estimated value for a container, otherwise use <see cref="MediaStream.Duration"/> property.
        /// </remarks>
        public TimeSpan Duration => Utility.TimeToTimeSpan(SafeGetPointer()->duration);

        /// <summary>
        /// Estimated duration of a container in microseconds.
        /// </summary>
        /// <remarks>
        /// Duration may not be necessarily the same for a whole (embedded in container) streams.<br/>
        /// Use this property <u>only if</u> you need an estimated value for a container, otherwise use <see cref="MediaStream.DurationRaw"/> property.
        /// </remarks>
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        public long DurationRaw => SafeGetPointer()->duration;

        /// <summary>
        /// Real-time start time expressed in microseconds since Unix epoch (January 1, 1970).
        /// </summary>
        public long StartTimeRealtime => SafeGetPointer()->start_time_realtime;

        #endregion

        /// <summary>
        /// Buffer probing score (higher value means better result) obtained during probing <see cref="InputContext"/> with its raw buffer.<br/>
        /// Can be used as an input format match score.
        /// </summary>
        public int ProbeScore => SafeGetPointer()->probe_score;

        /// <summary>
        /// Indication that input is currently paused with <see cref="Pause"/> call.
        /// </summary>
        public bool IsPaused { get; private set; }

        public bool IsEOFReached { get; private set; }

        /// <summary>
        /// Only requests cancellation: the interrupt aborts the operation running now, not later
        /// ones, once their serial is re-read.
        /// </summary>
        public void CancelCurrentIOOperation()
        {
            // Interlocked so concurrent calls never lose an increment, and the interrupt always
            // sees the serial change.
            Interlocked.Increment(ref _serial);
        }

        /// <summary>
        /// Runs from the native interrupt callback, possibly on the reading thread while another
        /// thread cancels.
        /// </summary>
        private void OnCancelCheck(object sender, CancelEventArgs e)
        {
            if (_readSerial != Volatile.Read(ref _serial))
                e.Cancel = true;
        }

        /// <summary>
        /// Raises the context and stream events from native event flags; called after reading, so
        /// events happen on the reading thread.
        /// </summary>
        private void CheckEvents()
        {
            var eventFlags = Pointer->event_flags;
            if (eventFlags != 0)
            {
                // Only the metadata-updated bit raises an event; all other bits are cleared
                // without notice.
                if (Utility.ResetFlag(ref eventFlags, EventFlags.MetadataUpdated))
                    OnMetadataUpdated(EventArgs.Empty);

                // Clearing the native flags stops the same update from being reported twice.
                Pointer->event_flags = 0;
            }

            Streams.CheckEvents();
        }

        /// <exclude/>
        protected override void Dispose(bool disposing)
        {
            try
            {
                if (disposing)
                {
                    // Stream wrappers are not disposed themselves; only their codec parameters and
                    // metadata views, which point into native memory.
                    for (int i = 0; i < Streams.Count; i++)
                    {
                        var stream = Streams[i];
                        stream.CodecParameters.Dispose();
                        stream.Metadata.Dispose();
                    }
                    Chapters.MarkAsDisposed();
                    Metadata.Dispose();
                }
            }
            finally
            {
                // The base disposal always runs, even if releasing child wrappers throws.
                base.Dispose(disposing);
            }
        }
    }
}
