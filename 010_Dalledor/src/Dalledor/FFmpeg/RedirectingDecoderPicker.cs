using System.Collections.Generic;

namespace Dalledor.FFmpeg
{
    /// <summary>
    /// Picks decoders by redirecting their requests to any other decoder pickers.
    /// </summary>
    public abstract class RedirectingDecoderPicker : DecoderPicker
    {

        /// <summary>
        /// Creates new instance of <see cref="DecoderPicker" /> objects.
        /// </summary>
        protected RedirectingDecoderPicker() { }

        /// <summary>
        /// Returns any <see cref="IDecoderPicker" />.
        /// </summary>
        /// <returns>A <see cref="IDecoderPicker" />.</returns>
        protected virtual IDecoderPicker? GetDecoderPicker() => null;

        /// <summary>
        /// Returns any <see cref="IDecoderPicker" />.
        /// </summary>
        /// <param name="codecID">A <see cref="CodecID" />.</param>
        /// <returns>A <see cref="IDecoderPicker" />.</returns>
        protected virtual IDecoderPicker? GetDecoderPicker(CodecID codecID) => GetDecoderPicker();

        /// <summary>
        /// Returns any <see cref="IDecoderPicker" />.
        /// </summary>
        /// <param name="codecParameters">A <see cref="CodecParameters" />.</param>
        /// <returns>A <see cref="IDecoderPicker" />.</returns>
        protected virtual IDecoderPicker? GetDecoderPicker(CodecParameters codecParameters) => GetDecoderPicker(codecParameters.CodecID);

        /// <summary>
        /// Returns any <see cref="IDecoderPicker" />.
        /// </summary>
        /// <param name="mediaStream">A <see cref="IInputMediaStream" />.</param>
        /// <returns>A <see cref="IDecoderPicker" />.</returns>
        protected virtual IDecoderPicker? GetDecoderPicker(IInputMediaStream mediaStream) => GetDecoderPicker(mediaStream.CodecParameters);

        /// <summary>
        /// Picks decoders by <paramref name="codecID" />.
        /// </summary>
        /// <param name="codecID">A <see cref="CodecID" />.</param>
        /// <returns>Applicable <see cref="Codec" />s.</returns>
        public override IEnumerable<Codec> PickDecoderFor(CodecID codecID) => GetDecoderPicker(codecID)?.PickDecoderFor(codecID) ?? Preallocated<Codec>.EmptyArray;

        /// <summary>
        /// Picks decoders by <paramref name="codecParameters" />.
        /// </summary>
        /// <param name="codecParameters">A <see cref="CodecParameters" />.</param>
        /// <returns>Applicable <see cref="Codec" />s.</returns>
        /// <exception cref="System.ArgumentNullException"><paramref name="codecParameters" /> is null.</exception>
        /// <exception cref="System.ArgumentException"><paramref name="codecParameters" /> are disposed.</exception>
        public override IEnumerable<Codec> PickDecoderFor(CodecParameters codecParameters)
        {
            Verify.Argument.IsNotNull(codecParameters, nameof(codecParameters));
            // A disposed parameter set is rejected here, before the call is passed on to another
            // picker.
            Verify.Argument.IsFalse(codecParameters.IsDisposed, nameof(codecParameters), "Specified CodecParameters are disposed.");

            return GetDecoderPicker(codecParameters)?.PickDecoderFor(codecParameters) ?? Preallocated<Codec>.EmptyArray;
        }

        /// <summary>
        /// Picks decoders by <paramref name="stream" />.
        /// </summary>
        /// <param name="stream">A <see cref="IInputMediaStream" />.</param>
        /// <returns>Applicable <see cref="Codec" />s.</returns>
        /// <exception cref="System.ArgumentNullException"><paramref name="stream" /> is null.</exception>
        /// <exception cref="System.ArgumentException"><see cref="IInputMediaStream.CodecParameters" /> are disposed.</exception>
        public override IEnumerable<Codec> PickDecoderFor(IInputMediaStream stream)
        {
            Verify.Argument.IsNotNull(stream, nameof(stream));
            // Checks the stream's codec parameters; a stream whose CodecParameters is null would
            // throw here instead of through Verify.
            Verify.Argument.IsFalse(stream.CodecParameters.IsDisposed, nameof(stream), "CodecParameters of the specified stream are disposed.");

            return GetDecoderPicker(stream)?.PickDecoderFor(stream) ?? Preallocated<Codec>.EmptyArray;
        }
    }
}
