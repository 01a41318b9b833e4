using System.Collections.Generic;

namespace Dalledor.FFmpeg;

/// <summary>
/// Picks the decoders to try, in order, for a codec, a set of codec parameters or a stream.
/// </summary>
public interface IDecoderPicker
{
    IEnumerable<Codec> PickDecoderFor(CodecID codecID);

    IEnumerable<Codec> PickDecoderFor(CodecParameters codecParameters);

    IEnumerable<Codec> PickDecoderFor(IInputMediaStream stream);
}
