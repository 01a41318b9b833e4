using System.Collections.Generic;
using static FFmpeg.AVMediaType;

using static FFmpeg.AVCodecID;
using LibAVOutputFormat = FFmpeg.AVOutputFormat;

namespace Dalledor.FFmpeg;

/// <summary>
/// Represents a FFmpeg format that can be used for muxing
/// multimedia streams in OutputFormat container.
/// </summary>
public class OutputFormat
{
    /// <summary>
    /// Points at a native format descriptor that this wrapper never frees; every property below
    /// reads through it on each call.
    /// </summary>
    private readonly unsafe LibAVOutputFormat* _format;

    internal unsafe OutputFormat(LibAVOutputFormat* format)
    {
        _format = format;
        // A format without a name is treated as an error, so Name is never null; the other strings
        // may be null when the native field is unset.
        Name = Library.StringsLookup.GetRequiredWrapper(format->name)!;
        LongName = Library.StringsLookup.GetWrapper(format->long_name);
        MimeType = Library.StringsLookup.GetWrapper(format->mime_type);
        Extensions = Utility.ReadCSV(format->extensions);
        Class = Library.ClassesLookup.GetWrapper(format->priv_class);
        // A format with no codec tag table gets the shared empty collection rather than null, so
        // SupportedCodecs can always be enumerated.
        SupportedCodecs = format->codec_tag != null
            ? new CodecTagsCollections(format->codec_tag)
            : CodecTagsCollections.Empty;
    }

    internal unsafe LibAVOutputFormat* Pointer => _format;

    /// <summary>
    /// Gets the name.
    /// </summary>
    public string Name { get; }

    /// <summary>
    /// Gets the long name.
    /// </summary>
    public string? LongName { get; }

    /// <summary>
    /// Gets the mime type.
    /// </summary>
    public string? MimeType { get; }

    /// <summary>
    /// Gets the extensions.
    /// </summary>
    public IReadOnlyList<string> Extensions { get; }

    /// <summary>
    /// Gets the default video codec for the current format.
    /// </summary>
    public unsafe CodecID DefaultVideoCodec => (CodecID) _format->video_codec;

    /// <summary>
    /// Gets the default audio codec for the current format.
    /// </summary>
    public unsafe CodecID DefaultAudioCodec => (CodecID) _format->audio_codec;

    /// <summary>
    /// Gets the default subtitle codec for the current format.
    /// </summary>
    public unsafe CodecID DefaultSubtitleCodec => (CodecID) _format->subtitle_codec;

    /// <summary>
    /// Gets the flags that represent additional capabilities or requirements
    /// of the current format.
    /// </summary>
    public unsafe OutputFormatFlags Flags => (OutputFormatFlags) _format->flags;

    /// <summary>
    /// Gets the list of codecs supported by the current format.
    /// </summary>
    public CodecTagsCollections SupportedCodecs { get; }

    /// <summary>
    /// Gets the class of the current container format.
    /// If the container format doesn't support AVOptions, the value is <c>null</c>.
    /// </summary>
    public Class? Class { get; }

    /// <summary>
    /// Determines whether the current format has all specified flags.
    /// </summary>
    /// <param name="flag">The formatting option flag.</param>
    /// <returns><c>true</c> when the container format has all the specified flags;
    /// <c>false</c> otherwise.</returns>
    public bool HasFlag(OutputFormatFlags flag) => (Flags & flag) == flag;

    /// <inheritdoc/>
    public override string ToString() => LongName ?? Name;
}
