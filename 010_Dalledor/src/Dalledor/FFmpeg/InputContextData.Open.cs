/*
 * The native context stays a local until everything has succeeded, and any exception closes it,
 * disposes the IO context when this object owns it and drops the interrupt callback before
 * rethrowing. Three openers share one shape. The URL opener passes a string to FFmpeg, while the
 * custom-IO and stream openers install an AVIOContext as pb and set the custom-IO flag first. Each
 * returns an OpenResult that names the IO context used and whether Open must dispose it.
 */
using System;
using System.Text;
using System.Threading;
using FFmpeg;

namespace Dalledor.FFmpeg
{
    // Opening of the input: the native format context is allocated with the options applied, the
    // opener opens the input on it (avformat_open_input), then the streams are probed
    // (avformat_find_stream_info), all under the interrupt callback that the cancellation token and
    // the open timeout trigger.
    internal sealed unsafe partial class InputContextData
    {
        public void Open(IProgress<InputContextOpenProgress>? progress, CancellationToken cancellationToken)
        {
            var context = lib.avformat.avformat_alloc_context();
            if (context == null)
                throw new OutOfMemoryException();

            // This starts null and av_dict_set allocates it on first use. avformat_open_input then
            // replaces it with the entries it did not consume.
            AVDictionary* options = null;
            try
            {
                SetupContext(context, _options);
                // This is made before any blocking call so that the handler below can abort both
                // opening and probing through it.
                _interruptCallback = new InterruptCallback(context);

                foreach (var option in _options.OpenOptions)
                    SetOption(&options, option.Key, option.Value);

                var inputFormat = _options.InputFormat;

                // The handler spans opening and stream probing, so the timeout and the token cover
                // both, and each native return code goes through its CheckErrors.
                using (var handler = new OpenCancellationHandler(_interruptCallback, _options.OpenTimeout, cancellationToken))
                {
                    progress?.Report(InputContextOpenProgress.OpeningInput);

                    var result = _opener.Open(&context, inputFormat != null ? inputFormat.Pointer : null, &options);
                    // avformat_open_input frees the context on failure and clears the pointer.
                    if (result.ErrorCode < 0)
                        context = null;
                    handler.CheckErrors(result.ErrorCode);

                    // These are stored before probing so that, if probing throws, the catch can
                    // dispose the IO context the stream opener made. The custom-IO opener passes
                    // false, so its IO context is left alone.
                    _customIOContext = result.IOContext!;
                    _ownsIOContext = result.OwnsContext;

                    progress?.Report(InputContextOpenProgress.FindingStreamInfo);
                    // Null options mean no per-stream codec options are given to probing.
                    handler.CheckErrors(lib.avformat.avformat_find_stream_info(context, null));
                }

                var format = Library.InputFormats.GetFormat(context->iformat);
                // A null TreatAsRealtime defers to what the detected format implies.
                _isRealtime = _options.TreatAsRealtime ?? TreatFormatAsRealtimeByDefault(format);
                _supportsPause = _options.SupportsPause;
                _isPaused = CheckInitialPause(format, _options);
                // This is assigned last, so a failure earlier leaves no format context in the
                // object.
                _formatContext = context;

                progress?.Report(InputContextOpenProgress.Opened);
            }
            catch
            {
                // The context is null here when avformat_open_input already freed it, so it is
                // never closed twice.
                if (context != null)
                    lib.avformat.avformat_close_input(&context);
                if (_ownsIOContext)
                    _customIOContext?.Dispose();
                _customIOContext = null!;
                _interruptCallback?.Dispose();
                _interruptCallback = null!;
                throw;
            }
            finally
            {
                // This runs on every path. On success it frees the options FFmpeg left unused, on
                // failure whatever had been set.
                lib.avutil.av_dict_free(&options);
            }
        }

        /// <summary>
        /// av_dict_set without flags duplicates key and value, so the temporary UTF-8 copies are
        /// freed right after the call.
        /// </summary>
        private static void SetOption(AVDictionary** options, string key, string value)
        {
            sbyte* nativeKey = Allocator.AllocateString(Encoding.UTF8, key);
            sbyte* nativeValue = Allocator.AllocateString(Encoding.UTF8, value);
            try
            {
                Library.ThrowOnError(lib.avutil.av_dict_set(options, nativeKey, nativeValue, 0));
            }
            finally
            {
                Memory.Free(nativeKey);
                Memory.Free(nativeValue);
            }
        }

        private sealed partial class UrlFormatContextOpener
        {
            public OpenResult Open(AVFormatContext** context, AVInputFormat* inputFormat, AVDictionary** options)
            {
                // The URL copy only has to live through avformat_open_input.
                sbyte* url = Allocator.AllocateString(Encoding.UTF8, StreamUrl);
                try
                {
                    return new OpenResult(lib.avformat.avformat_open_input(context, url, inputFormat, options));
                }
                finally
                {
                    Memory.Free(url);
                }
            }
        }

        private sealed partial class CustomIOContextOpener
        {
            /// <summary>
            /// The custom-IO flag keeps avformat_close_input from closing pb, so the IO context
            /// stays with its owner.
            /// </summary>
            public OpenResult Open(AVFormatContext** context, AVInputFormat* inputFormat, AVDictionary** options)
            {
                (*context)->pb = IOContext.Pointer;
                (*context)->flags |= (int) FormatContextFlags.CustomIO;
                // False tells Open not to dispose this IO context.
                return new OpenResult(lib.avformat.avformat_open_input(context, null, inputFormat, options), IOContext, false);
            }
        }

        private sealed partial class StreamFormatContextOpener
        {
            public OpenResult Open(AVFormatContext** context, AVInputFormat* inputFormat, AVDictionary** options)
            {
                // This is a new IO context over the managed stream, and LeaveOpen is handed
                // through to it.
                var ioContext = IOContext.ForInputStream(Stream, LeaveOpen);
                (*context)->pb = ioContext.Pointer;
                (*context)->flags |= (int) FormatContextFlags.CustomIO;
                // True makes Open own this IO context and dispose it when opening or probing
                // fails.
                return new OpenResult(lib.avformat.avformat_open_input(context, null, inputFormat, options), ioContext, true);
            }
        }
    }
}
