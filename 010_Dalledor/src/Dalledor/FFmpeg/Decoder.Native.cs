using FFmpeg;

namespace Dalledor.FFmpeg;

// The video frame fix-ups of the decoder: the aspect ratio the container and the codec agree on
// (av_guess_sample_aspect_ratio).
public partial class Decoder
{
    private static unsafe void GuessSampleAspectRatio(IInputMediaStream? stream, Frame frame)
    {
        if (stream is not InputMediaStream inputStream || inputStream.InputContext.IsDisposed)
            return;

        var native = frame.RequiredPointer();
        native->sample_aspect_ratio = lib.avformat.av_guess_sample_aspect_ratio(inputStream.InputContext.Pointer, inputStream.Pointer, native);
    }
}

public unsafe partial class Frame
{
    /// <summary>
    /// Whether the frame's data lives in hardware (GPU) memory, described by a hardware frames context.
    /// </summary>
    public bool HasHardwareFramesContext => SafeGetPointer()->hw_frames_ctx != null;
}

public unsafe partial class DecoderCodecContext
{
    /// <summary>
    /// Adds an entry to an existing options dictionary; false when there is none or FFmpeg refuses it.
    /// </summary>
    private static bool TrySetNoAllocASCII(AVDictionary* dictionary, string key, string value)
    {
        if (dictionary == null)
            return false;

        using var nativeKey = new AnsiStringHelper(key);
        using var nativeValue = new AnsiStringHelper(value);
        return lib.avutil.av_dict_set(&dictionary, nativeKey, nativeValue, 0) >= 0;
    }
}
