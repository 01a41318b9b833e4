namespace Dalledor.FFmpeg;

/// <summary>
/// The native format context of an input or an output and what was opened with it.
/// </summary>
internal unsafe interface IFormatContextData
{
    global::FFmpeg.AVFormatContext* FormatContext { get; }

    InterruptCallback InterruptCallback { get; }

    IOContext CustomIOContext { get; }
}
