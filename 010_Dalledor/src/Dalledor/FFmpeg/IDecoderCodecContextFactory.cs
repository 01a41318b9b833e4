namespace Dalledor.FFmpeg;

/// <summary>
/// Opens a decoder for a stream.
/// </summary>
public interface IDecoderCodecContextFactory
{
    bool CanOpenDecoderFor(IInputMediaStream stream);

    DecoderCodecContext OpenDecoderFor(IInputMediaStream stream);
}
