using FFmpeg;

namespace Dalledor.FFmpeg;

// Lookups by id, name or type through libavcodec/libavformat/libavutil (avcodec_find_decoder,
// av_find_input_format, av_guess_format, av_pix_fmt_desc_get, av_find_best_stream, av_rescale);
// each gives null where FFmpeg finds nothing.

public static partial class Mathematics {
    /// <summary>
    /// a * b / c, rounded to nearest (av_rescale).
    /// </summary>
    public static unsafe long Rescale(long a, long b, long c) => lib.avutil.av_rescale(a, b, c);
}

public partial class Codec {
    public unsafe bool IsDecoder => lib.avcodec.av_codec_is_decoder(_codec) != 0;

    public unsafe bool IsEncoder => lib.avcodec.av_codec_is_encoder(_codec) != 0;
}

public sealed unsafe partial class CodecsRepository {
    public Codec? TryFindDecoder(CodecID id) => GetCodec(lib.avcodec.avcodec_find_decoder((AVCodecID)id));

    public Codec? TryFindEncoder(CodecID id) => GetCodec(lib.avcodec.avcodec_find_encoder((AVCodecID)id));
}

public sealed unsafe partial class InputFormatsRepository {
    internal InputFormat? TryFind(sbyte* name) => GetFormat(lib.avformat.av_find_input_format(name));
}

public sealed partial class OutputFormatsRepository {
    public unsafe OutputFormat? TryFind(string name) {
        Verify.Argument.IsNotNull(name, nameof(name));

        using var s = new AnsiStringHelper(name);
        return GetFormat(lib.avformat.av_guess_format(s, null, null));
    }
}

public sealed unsafe partial class PixelFormatDescriptorsRepository {
    public PixelFormatDescriptor? TryFind(PixelFormat pixelFormat) {
        var descriptor = lib.avutil.av_pix_fmt_desc_get((AVPixelFormat)pixelFormat);
        return descriptor == null ? null : GetDescriptor(descriptor);
    }
}

public sealed unsafe partial class InputContextStreamsCollection {
    /// <summary>
    /// The stream of the type that FFmpeg deems best (av_find_best_stream), or null.
    /// </summary>
    public InputMediaStream? TryFind(MediaType mediaType) {
        int index = lib.avformat.av_find_best_stream(InputContext.Pointer, (AVMediaType)mediaType, -1, -1, null, 0);
        return index >= 0 && index < Count ? this[index] : null;
    }
}
