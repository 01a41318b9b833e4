namespace Dalledor.FFmpeg;

/// <summary>
/// A stream of a format context.
/// </summary>
public interface IMediaStream
{
    int Index { get; }

    Rational TimeBase { get; }

    Disposition Disposition { get; }

    bool HasDisposition(Disposition disposition);

    CodecParameters CodecParameters { get; }
}
