using System.Runtime.InteropServices;
using FFmpeg;

namespace Dalledor.FFmpeg;

// FFmpeg's log callback (av_log_set_callback): the message is formatted by FFmpeg
// (av_log_format_line2) and handed to the managed callback that is set; with none, FFmpeg's
// default callback is put back.
internal static unsafe partial class LogCallbackWrapper
{
    private static void NativeLogCallback(void* avcl, int level, sbyte* fmt, sbyte* vl)
    {
        var callback = Callback;
        if (callback == null)
            return;

        var context = new LogContext(avcl, level, fmt, vl);
        callback(context.GetClass(), context.GetLevel(), context.GetMessage());
    }

    private static void SetupCore()
    {
        if (Callback != null)
            lib.avutil.av_log_set_callback((void*)Marshal.GetFunctionPointerForDelegate(_nativeCallback));
        else if (CallbackEx != null)
            lib.avutil.av_log_set_callback((void*)Marshal.GetFunctionPointerForDelegate(_nativeCallbackEx));
        else
            lib.avutil.av_log_set_callback(lib.avutil.av_log_default_callback);
    }
}
