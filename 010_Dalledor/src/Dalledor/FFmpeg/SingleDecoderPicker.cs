using System.Collections.Generic;

namespace Dalledor.FFmpeg
{
    /// <summary>
    /// Picks the specific decoder based on given codec ID.
    /// </summary>
    /// <seealso cref="Dalledor.FFmpeg.IDecoderPicker" />
    internal sealed class SingleDecoderPicker : DecoderPicker
    {
        /// <summary>
        /// A one-element array created on first use and then reused; two threads might each create
        /// one, which is harmless because both hold the same decoder.
        /// </summary>
        private Codec[]? _sequence;

        /// <summary>
        /// Initializes new object of <see cref="SingleDecoderPicker" />.
        /// </summary>
        /// <param name="decoder">A <see cref="Codec" />.</param>
        /// <exception cref="System.ArgumentNullException"><paramref name="decoder" /> is null.</exception>
        public SingleDecoderPicker(Codec decoder)
        {
            Verify.Argument.IsNotNull(decoder, nameof(decoder));

            Decoder = decoder;
        }

        /// <summary>
        /// Returns decoder.
        /// </summary>
        public Codec Decoder { get; }

        /// <summary>
        /// Picks decoders by <paramref name="codecID" />.
        /// </summary>
        /// <param name="codecID">A <see cref="CodecID" />.</param>
        /// <returns>Applicable <see cref="Codec" />s.</returns>
        public override IEnumerable<Codec> PickDecoderFor(CodecID codecID) =>
            codecID != Decoder.ID ? Preallocated<Codec>.EmptyArray : _sequence ?? (_sequence = new[] { Decoder });
    }
}
