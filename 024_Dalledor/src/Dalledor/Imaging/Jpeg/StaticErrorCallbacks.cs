/*
 * Provides native-callable handlers for libjpeg's error manager. One turns a fatal error into a
 * JpegLibException. One sends warnings and traces to the log, filtered by trace_level. One only
 * counts warnings. The delegates are held in static fields so the pointers derived from them stay
 * callable.
 */
using Dalledor.Diagnostics.Logs;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Dalledor.Imaging.Jpeg.Native;

namespace Dalledor.Imaging.Jpeg
{
    internal static partial class StaticErrorCallbacks
    {
        private static readonly ILog Log = LogManager.GetLog(typeof(StaticErrorCallbacks));

        private static readonly unsafe ErrorCallbackDelegate _throwExceptionOnError = ThrowExceptionOnError;
        public static readonly unsafe void* ThrowExceptionOnErrorPointer = Marshal.GetFunctionPointerForDelegate(_throwExceptionOnError).ToPointer();

        private static readonly unsafe EmitMessageCallbackDelegate _emitMessageToLog = EmitMessageToLog;
        private static readonly unsafe EmitMessageCallbackDelegate _suppressMessage = SuppressMessage;

        public static readonly unsafe void* EmitMessageToLogPointer = Marshal.GetFunctionPointerForDelegate(_emitMessageToLog).ToPointer();
        public static readonly unsafe void* SuppressMessagePointer = Marshal.GetFunctionPointerForDelegate(_suppressMessage).ToPointer();

        private unsafe delegate void EmitMessageCallbackDelegate(jpeg_common_struct* cinfo, int msg_level);

        private unsafe delegate void ErrorCallbackDelegate(jpeg_common_struct* cinfo);

        /// <summary>
        /// Replaces libjpeg's default fatal handler, which would end the process, with a managed
        /// exception. The exception has no message when FormatMessage returns null.
        /// </summary>
        private static unsafe void ThrowExceptionOnError(jpeg_common_struct* cinfo)
        {
            var exceptionMessage = FormatMessage(cinfo);
            if (exceptionMessage == null)
                throw new JpegLibException();
            else
                throw new JpegLibException(exceptionMessage);
        }

        /// <summary>
        /// Negative levels are warnings, 0 is informational and positive levels are traces; for
        /// example, -1 gives Warn and 2 gives Trace.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        private static Level GetLogLevel(int msg_level)
        {
            return msg_level < 0
                ? Level.Warn
                : msg_level == 0
                    ? Level.Info
                    : Level.Trace;
        }

        /// <summary>
        /// Drops all text but still counts warnings, so num_warnings matches what logging would
        /// produce.
        /// </summary>
        private static unsafe void SuppressMessage(jpeg_common_struct* cinfo, int msg_level)
        {
            if (msg_level < 0)
                cinfo->err->num_warnings++;
        }

        private static unsafe void EmitMessageToLog(jpeg_common_struct* cinfo, int msg_level)
        {
            var err = cinfo->err;

            // Only the first warning is logged unless trace_level is at least 3, but every warning
            // is counted. With trace_level 0, a second warning is counted and not logged.
            if (msg_level < 0)
            {
                if (err->num_warnings == 0 || err->trace_level >= 3)
                {
                    var text = FormatMessage(cinfo);
                    if (text != null && text.Length > 0)
                        Log.Message(GetLogLevel(msg_level), text);
                }
                err->num_warnings++;
                return;
            }

            // With trace_level 1, levels 0 and 1 are logged and level 2 is skipped.
            if (err->trace_level >= msg_level)
            {
                var trace = FormatMessage(cinfo);
                if (trace != null && trace.Length > 0)
                    Log.Message(GetLogLevel(msg_level), trace);
            }
        }
    }
}
