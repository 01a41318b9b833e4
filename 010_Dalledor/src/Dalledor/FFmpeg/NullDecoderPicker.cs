/*
 * Decoder picker that offers no codecs for any codec ID and returns an empty sequence.
 */
using System.Collections.Generic;
using FFmpeg;


namespace Dalledor.FFmpeg
{
    internal sealed class NullDecoderPicker : DecoderPicker
    {
        public override IEnumerable<Codec> PickDecoderFor(CodecID codecID) => Preallocated<Codec>.EmptyArray;
    }
}
