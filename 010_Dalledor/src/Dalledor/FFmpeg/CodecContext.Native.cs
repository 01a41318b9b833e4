/*
 * Manages a native codec context from opening to release. Open copies threading, the packet time
 * base and a hardware device reference from the options into the context. It then turns the
 * options' key/value pairs into a temporary AVDictionary for avcodec_open2. Dispose frees the
 * native context only when this wrapper owns it, and clears the field so IsOpen then reads false.
 */
using System.Text;
using FFmpeg;

namespace Dalledor.FFmpeg;

// Opening, flushing and releasing of the native codec context (avcodec_open2,
// avcodec_flush_buffers, avcodec_free_context).
public unsafe partial class CodecContext
{
    /// <summary>
    /// The null check comes first, so a disposed wrapper answers false without calling into FFmpeg.
    /// </summary>
    public bool IsOpen => _context != null && lib.avcodec.avcodec_is_open(_context) != 0;

    /// <summary>
    /// Opens the codec the context was allocated for; null options keep the context's settings.
    /// </summary>
    public void Open(CodecContextOpenOptions? options)
    {
        var context = SafeGetUnopenedPointer();
        // With no options the context opens as it stands: no codec is passed, so avcodec_open2
        // uses the one the context was allocated with, and no dictionary is passed.
        if (options == null)
        {
            Library.ThrowOnError(lib.avcodec.avcodec_open2(context, null, null));
            return;
        }

        context->thread_count = options.ThreadCount;
        context->thread_type = (int)options.ThreadType;

        // Rational.NaN marks an unset time base, which leaves pkt_timebase untouched.
        if (options is DecoderCodecContextOpenOptions decoderOptions && decoderOptions.TimeBase != Rational.NaN)
            context->pkt_timebase = decoderOptions.TimeBase.ToNative();

        if (options.HardwareDeviceContext != null)
        {
            // The context takes a reference of its own to the device buffer; a null result from
            // av_buffer_ref means the allocation failed.
            context->hw_device_ctx = lib.avutil.av_buffer_ref(options.HardwareDeviceContext.BufferReference);
            if (context->hw_device_ctx == null)
                throw new System.OutOfMemoryException();
            HardwareDeviceContext = options.HardwareDeviceContext;
        }

        // The dictionary starts null and av_dict_set creates it on the first entry; the finally
        // frees it, with any entries the codec did not use, even when a set or the open throws.
        AVDictionary* dictionary = null;
        try
        {
            foreach (var option in options.Options)
            {
                // Both strings are copied into native UTF-8 and freed right after av_dict_set,
                // which keeps its own copies when the flags are 0.
                sbyte* key = Allocator.AllocateString(Encoding.UTF8, option.Key);
                sbyte* value = Allocator.AllocateString(Encoding.UTF8, option.Value);
                try
                {
                    Library.ThrowOnError(lib.avutil.av_dict_set(&dictionary, key, value, 0));
                }
                finally
                {
                    Memory.Free(key);
                    Memory.Free(value);
                }
            }

            Library.ThrowOnError(lib.avcodec.avcodec_open2(context, options.Codec.OptionalPointer(), &dictionary));
        }
        finally
        {
            lib.avutil.av_dict_free(&dictionary);
        }
    }

    /// <summary>
    /// Drops the decoder's or encoder's buffered data, as after a seek or the end of the stream.
    /// </summary>
    public void FlushBuffers() => lib.avcodec.avcodec_flush_buffers(SafeGetPointer());

    protected override void Dispose(bool disposing)
    {
        // The field is cleared before anything is freed, so a second Dispose finds null and frees
        // nothing.
        var context = _context;
        _context = null;

        // A borrowed context is left to its owner.
        if (_ownsPointer && context != null)
        {
            FreeExtraData(context);
            lib.avcodec.avcodec_free_context(&context);
        }

        // The hardware frames context is a managed wrapper, so only explicit disposal touches it,
        // never the finalizer path.
        if (disposing)
            _hardwareFramesContext?.Dispose();
    }
}
