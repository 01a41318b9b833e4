using Dalledor.FFmpeg.Common;

namespace Dalledor.FFmpeg
{
    /// <summary>
    /// Geeft toegang tot de functionaliteit voor het decoderen van een ondertitel media-stream.
    /// </summary>
    /// <seealso cref="DisposableBase"/>
    /// <seealso cref="IDecoder"/>
    public partial class SubtitleDecoder : DisposableBase, IDecoder
    {
        private readonly IDecoderCodecContextFactory _decoderCodecContextFactory;
        private IInputMediaStream _stream;
        private DecoderCodecContext _codecContext;
        private Packet _packet;
        private Subtitle _subtitle;
        /// <summary>
        /// One container reused for this decoder's lifetime.
        /// </summary>
        private readonly PacketInfoContainer _packetInfo = new PacketInfoContainer();

        /// <summary>
        /// Initialiseert een nieuwe <see cref="SubtitleDecoder"/> instantie.
        /// </summary>
        /// <param name="decoderCodecContextFactory">De basis decoder context fabriek.</param>
        /// <param name="packetQueue">De pakket queue.</param>
        /// <param name="subtitleQueue">De ondertitel queue.</param>
        public SubtitleDecoder(
            IDecoderCodecContextFactory decoderCodecContextFactory,
            PacketQueue packetQueue, SubtitleQueue subtitleQueue)
        {
            Verify.Argument.IsNotNull(decoderCodecContextFactory, nameof(decoderCodecContextFactory));
            Verify.Argument.IsNotNull(packetQueue, nameof(packetQueue));
            Verify.Argument.IsNotNull(subtitleQueue, nameof(subtitleQueue));

            _decoderCodecContextFactory = decoderCodecContextFactory;
            PacketQueue = packetQueue;
            SubtitleQueue = subtitleQueue;

            // The packet and subtitle are created together; if either fails, whichever already
            // exists is disposed before the exception propagates.
            try
            {
                _packet = new Packet();
                _subtitle = new Subtitle();
            }
            catch
            {
                _packet?.Dispose();
                _subtitle?.Dispose();
                throw;
            }
        }

        /// <inheritdoc />
        public CodecContext CodecContext => _codecContext;

        /// <summary>
        /// Verkrijgt de te decoderen pakketrij.
        /// </summary>
        public PacketQueue PacketQueue { get; }

        /// <summary>
        /// Verkrijgt de ondertitelrij naar wiens items de gedecodeerde weergave-subset wordt geduwd.
        /// </summary>
        public SubtitleQueue SubtitleQueue { get; }

        /// <summary>
        /// Verkrijgt of stelt de timegeframde stream weergaveperiode in.
        /// </summary>
        public TimeRange PresentationRange { get; set; }

        /// <inheritdoc />
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // The codec context may still be null here; the ref overload of Utility.Dispose
                // clears each field after it is disposed.
                Utility.Dispose(ref _codecContext);
                Utility.Dispose(ref _packet);
                Utility.Dispose(ref _subtitle);
            }
        }
    }
}
