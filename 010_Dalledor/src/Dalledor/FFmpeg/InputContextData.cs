/*
 * Holds everything needed to open a demuxing context. The constructor picks an opener for a URL, a
 * Stream or a caller-supplied IOContext, and fixes the options, using a shared default instance
 * when none are given. InputContext calls Open with optional progress and a cancellation token,
 * then passes this object to its constructor. The FormatContext and InputContext constructors then
 * read the native context, interrupt callback, custom IO context and realtime and pause state
 * through the properties below. The helpers here apply options to the native context, decide
 * initial pause and default realtime status from the format name, and turn interrupt exits into
 * cancellation or timeout errors.
 */
using System;
using System.IO;
using System.Runtime.CompilerServices;
using System.Threading;
using Dalledor.FFmpeg.Common;

namespace Dalledor.FFmpeg
{
    internal sealed unsafe partial class InputContextData : IFormatContextData
    {
        /// <summary>
        /// Message for the timeout error raised when the OpenTimeout timer interrupts an open.
        /// </summary>
        private const string OpenTimeoutMessage = "Attempt to open input stream timed out.";

        /// <summary>
        /// Set by the constructor overload that was called, so exactly one source kind is used per
        /// instance.
        /// </summary>
        private readonly IInputOpener _opener;
        private readonly InputContextOptions _options;
        /// <summary>
        /// One instance is shared, not copied, by every InputContextData constructed with null
        /// options.
        /// </summary>
        private static readonly InputContextOptions _defaultOptions = new();

        private global::FFmpeg.AVFormatContext* _formatContext;
        private InterruptCallback _interruptCallback;
        private IOContext _customIOContext;
        private bool _ownsIOContext;
        private bool _isRealtime;
        private bool? _supportsPause;
        private bool _isPaused;

        public global::FFmpeg.AVFormatContext* FormatContext => _formatContext;
        public InterruptCallback InterruptCallback => _interruptCallback;
        public IOContext CustomIOContext => _customIOContext;
        public bool IsRealtime => _isRealtime;
        public bool? SupportsPause => _supportsPause;
        public bool IsPaused => _isPaused;

        public InputContextData(string streamUrl, InputContextOptions? options = null)
        {
            _opener = new UrlFormatContextOpener(streamUrl);
            _options = options ?? _defaultOptions;
        }

        public InputContextData(Stream stream, bool leaveOpen, InputContextOptions? options = null)
        {
            _opener = new StreamFormatContextOpener(stream, leaveOpen);
            _options = options ?? _defaultOptions;
        }

        public InputContextData(IOContext ioContext, InputContextOptions? options = null)
        {
            _opener = new CustomIOContextOpener(ioContext);
            _options = options ?? _defaultOptions;
        }

        /// <summary>
        /// Keeps every caller flag except NonBlock and CustomIO, so callers cannot turn these two
        /// on. For example, NonBlock combined with any other flag comes back as just that other
        /// flag's bits.
        /// </summary>
        private static int SanitizeFlags(FormatContextFlags flags)
        {
            // Force-disable protected flags
            flags &= ~(FormatContextFlags.NonBlock | FormatContextFlags.CustomIO);
            return (int)flags;
        }

        /// <summary>
        /// Copies the caller's options onto the native context before it is opened. Flags are OR-ed
        /// into whatever the context already holds rather than replacing it.
        /// </summary>
        private static void SetupContext(global::FFmpeg.AVFormatContext* context, InputContextOptions options)
        {
            context->strict_std_compliance = (int)options.StandardCompliance;
            context->probesize = options.ContainerProbeSize;
            context->max_analyze_duration = Utility.TimeSpanToTime(options.MaxAnalyzeDuration);
            context->flags |= SanitizeFlags(options.Flags);
            context->max_streams = options.MaxStreams;
            context->skip_initial_bytes = options.SkipInitialBytes;
        }

        /// <summary>
        /// True only for the "rtsp" demuxer when OpenOptions maps "initial_pause" to exactly the
        /// string "1". A null format, null options, a missing key or another value such as "true"
        /// all give false.
        /// </summary>
        private static bool CheckInitialPause(InputFormat? inputFormat, InputContextOptions? options)
        {
            if (inputFormat != null && inputFormat.Name == "rtsp")
            {
                if (options != null && options.OpenOptions.TryGetValue("initial_pause", out var value) && value == "1")
                    return true;
            }
            return false;
        }

        private static bool TreatFormatAsRealtimeByDefault(InputFormat? inputFormat)
        {
            // Have a look at is_realtime function inside the libavformat/utils.c file:
            return inputFormat != null && (inputFormat.Name == "rtp" || inputFormat.Name == "rtsp" || inputFormat.Name == "sdp");
        }

        /// <summary>
        /// Links the cancellation token and the open timeout to the interrupt callback for one
        /// open. Each part is created only when it can fire: a cancellable token, or a timeout
        /// other than infinite. A part that is null is skipped by CheckErrors and Dispose.
        /// </summary>
        private readonly ref struct OpenCancellationHandler
        {
            private readonly CancellationTokenCallback? _cancellation;
            private readonly TimeoutCallback? _timeout;

            public OpenCancellationHandler(InterruptCallback interrupt, TimeSpan openTimeout, CancellationToken cancellationToken)
            {
                _cancellation = cancellationToken.CanBeCanceled ? new CancellationTokenCallback(interrupt, cancellationToken) : null;
                _timeout = openTimeout != Timeout.InfiniteTimeSpan ? new TimeoutCallback(interrupt, openTimeout) : null;
            }

            /// <summary>
            /// On the interrupt exit code, cancellation is checked before the timeout, so if both
            /// fired the cancellation error is the one reported. If neither fired, or the code is
            /// anything else, Library.ThrowOnError decides.
            /// </summary>
            public void CheckErrors(int err)
            {
                const int AVERROR_EXIT = -1414092869;

                if (err == AVERROR_EXIT)
                {
                    _cancellation?.ThrowIfTriggered();
                    _timeout?.ThrowIfTriggered(OpenTimeoutMessage);
                }

                Library.ThrowOnError(err);
            }

            public void Dispose()
            {
                _cancellation?.Dispose();
                _timeout?.Dispose();
            }
        }

        /// <summary>
        /// Result of one opener's Open: the native error code and, for openers that supply one, the
        /// IOContext and whether this data owns it.
        /// </summary>
        private readonly ref struct OpenResult
        {
            public OpenResult(int errorCode)
            {
                ErrorCode = errorCode;
                OwnsContext = false;
                IOContext = null;
            }

            public OpenResult(int errorCode, IOContext context, bool ownsContext)
            {
                ErrorCode = errorCode;
                OwnsContext = ownsContext;
                IOContext = context;
            }

            public int ErrorCode { get; }
            public bool OwnsContext { get; }
            public IOContext? IOContext { get; }
        }

        /// <summary>
        /// Each implementation opens the native context from its own source, given the context
        /// slot, an input format and the options dictionary.
        /// </summary>
        private interface IInputOpener
        {
            OpenResult Open(global::FFmpeg.AVFormatContext** context, global::FFmpeg.AVInputFormat* inputFormat, global::FFmpeg.AVDictionary** options);
        }

        private sealed partial class UrlFormatContextOpener : IInputOpener
        {
            public UrlFormatContextOpener(string streamUrl)
            {
                StreamUrl = streamUrl;
            }

            private string StreamUrl { get; }
        }

        private sealed partial class StreamFormatContextOpener : IInputOpener
        {
            public StreamFormatContextOpener(Stream stream, bool leaveOpen)
            {
                Stream = stream;
                LeaveOpen = leaveOpen;
            }

            private Stream Stream { get; }
            private bool LeaveOpen { get; }
        }

        private sealed partial class CustomIOContextOpener : IInputOpener
        {
            public CustomIOContextOpener(IOContext ioContext)
            {
                IOContext = ioContext;
            }

            private IOContext IOContext { get; }
        }
    }
}
