/*
 * Returns the library's decoder for a codec ID as a one-element array, or an empty array when none
 * is found.
 */
using System.Collections.Generic;

namespace Dalledor.FFmpeg;

internal sealed class DefaultDecoderPicker :
    DecoderPicker
{
    public override IEnumerable<Codec> PickDecoderFor(CodecID codecID)
    {
        var codec = Library.Codecs.TryFindDecoder(codecID);

        if (codec == null)
            return Preallocated<Codec>.EmptyArray;

        return new Codec[] { codec };
    }
}
