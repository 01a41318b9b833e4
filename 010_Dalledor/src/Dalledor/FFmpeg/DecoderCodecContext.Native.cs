using FFmpeg;

namespace Dalledor.FFmpeg
{
    // Decoding through libavcodec's send/receive API.
    public unsafe partial class DecoderCodecContext
    {
        private const int AVERROR_EAGAIN = -11;
        private const int AVERROR_EOF = -541478725;

        /// <summary>
        /// Sends a packet to the decoder; null starts draining it.
        /// </summary>
        public SendPacketResult SendPacket(Packet? packet)
        {
            int ret = lib.avcodec.avcodec_send_packet(SafeGetPointer(), packet.OptionalPointer());
            if (ret == AVERROR_EAGAIN)
                return SendPacketResult.OutputAvailable;
            if (ret == AVERROR_EOF)
                return SendPacketResult.ReachedEOF;

            Library.ThrowOnError(ret);
            return SendPacketResult.Success;
        }

        /// <summary>
        /// Takes the next decoded frame out of the decoder.
        /// </summary>
        public ReceiveFrameResult ReceiveFrame(Frame frame)
        {
            int ret = lib.avcodec.avcodec_receive_frame(SafeGetPointer(), frame.RequiredPointer());
            if (ret == AVERROR_EAGAIN)
                return ReceiveFrameResult.InputRequired;
            if (ret == AVERROR_EOF)
                return ReceiveFrameResult.ReachedEOF;

            Library.ThrowOnError(ret);
            return ReceiveFrameResult.Success;
        }
    }
}
