/*
 * Adds a typed decoder and a decoder thread loop that calls DecodeNext until it returns Aborted.
 * At ReachedEOF the loop blocks in WaitForStateUpdate, then resumes decoding after a seek or ends
 * on a stop.
 */
namespace Dalledor.FFmpeg
{
    public abstract class PlaybackComponentBase<TDecoder> : PlaybackComponentBase where TDecoder : IDecoder
    {
        protected TDecoder _decoder;

        public TDecoder Decoder
        {
            get => _decoder;
        }

        protected PlaybackComponentBase(IPlaybackContext playbackContext, MediaType mediaType, PacketQueueFlags packetQueueFlags)
            : base(playbackContext, mediaType, packetQueueFlags)
        {
        }

        protected override void DecoderThreadProc()
        {
            while (true)
            {
                DecodeResult result;

                try
                {
                    result = _decoder.DecodeNext();
                }
                catch
                {
                    result = DecodeResult.Discarded;
                }

                if (result == DecodeResult.Aborted ||
                    result == DecodeResult.ReachedEOF &&
                    WaitForStateUpdate() == StateUpdate.Aborted)
                {
                    break;
                }
            }
        }
    }
}
