/*
 * Collects what is needed to open an output format context from a URL, a writable Stream or an
 * existing IOContext, validates it, and opens it at once. Each static Open builds the object with
 * one of the private constructors and then calls the instance Open with no cancellation. Only one
 * of _streamUrl, _stream or _ioContext is therefore set. Null options fall back to one shared
 * default instance.
 */
using FFmpeg;
using System.IO;
using System.Threading;

namespace Dalledor.FFmpeg
{
    /// <summary>
    /// Data for output context.
    /// </summary>
    internal sealed unsafe partial class OutputContextData : IFormatContextData
    {
        private readonly string _streamUrl;
        private readonly Stream _stream;
        private readonly IOContext _ioContext;
        private readonly OutputContextOptions _options;
        private readonly bool _leaveOpen;

        public static OutputContextData Open(string streamUrl, OutputContextOptions options)
        {
            var data = new OutputContextData(streamUrl, options);

            data.Open(CancellationToken.None);

            return data;
        }

        public static OutputContextData Open(Stream stream, bool leaveOpen, OutputContextOptions options)
        {
            var data = new OutputContextData(stream, leaveOpen, options);

            data.Open(CancellationToken.None);

            return data;
        }

        public static OutputContextData Open(IOContext ioContext, OutputContextOptions options)
        {
            var data = new OutputContextData(ioContext, options);

            data.Open(CancellationToken.None);

            return data;
        }

        private static readonly OutputContextOptions _defaultOptions = new OutputContextOptions();

        private OutputContextData(string streamUrl, OutputContextOptions options)
        {
            Verify.Argument.IsNeitherNullNorWhitespace(streamUrl, nameof(streamUrl));

            _streamUrl = streamUrl;
            _options = options ?? _defaultOptions;
        }

        private OutputContextData(Stream stream, bool leaveOpen, OutputContextOptions options)
        {
            Verify.Argument.IsNotNull(stream, nameof(stream));
            Verify.Argument.IsTrue(stream.CanWrite, nameof(stream), "Writable stream is required.");

            _stream = stream;
            _options = options ?? _defaultOptions;
            // _leaveOpen only matters on the stream path; the URL and IOContext constructors leave
            // it false.
            _leaveOpen = leaveOpen;
        }

        private OutputContextData(IOContext ioContext, OutputContextOptions options)
        {
            Verify.Argument.IsNotNull(ioContext, nameof(ioContext));
            Verify.Argument.IsFalse(ioContext.IsDisposed, nameof(ioContext), "Specified IO context is disposed.");
            // An IOContext already attached to another format context, shown by a non-null Owner,
            // is rejected so that it is not shared.
            Verify.Argument.IsTrue(ioContext.Owner == null, nameof(ioContext), "Specified IO context belongs to a different FormatContext.");

            _ioContext = ioContext;
            _options = options ?? _defaultOptions;
        }

        private static int SanitizeFlags(FormatContextFlags flags)
        {
            // NonBlock and CustomIO are cleared from whatever flags the caller passes, so the
            // returned value never carries them.
            flags &= ~(FormatContextFlags.NonBlock | FormatContextFlags.CustomIO);
            return (int)flags;
        }

        private AVFormatContext* _formatContext;
        private IOContext _customIOContext;

        public AVFormatContext* FormatContext => _formatContext;
        /// <summary>
        /// Output contexts expose no interrupt callback here; this property is always null.
        /// </summary>
        public InterruptCallback InterruptCallback => null;
        public IOContext CustomIOContext => _customIOContext;
    }
}
