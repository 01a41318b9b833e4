namespace Dalledor.FFmpeg;

/// <summary>
/// Decodes the next packets of a playback component's queue.
/// </summary>
public interface IDecoder
{
    DecodeResult DecodeNext();
}
