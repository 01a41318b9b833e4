/*
 * DecodeNext loops over the packet queue until it can report one outcome: Success, Discarded,
 * ReachedEOF or Aborted. The working objects _packet, _packetInfo, _subtitle, _codecContext and
 * _stream are reused from one call to the next. When the packet's stream changes, the current
 * decoder is disposed and the factory opens one for the new stream. Every packet that is actually
 * dequeued is unreferenced in the finally, including those skipped with continue.
 */
using FFmpeg;

namespace Dalledor.FFmpeg
{
    // The decoding loop of the subtitle component: takes the next packet of the queue, decodes it
    // (avcodec_decode_subtitle2) with a decoder opened for the packet's stream, and queues the
    // subtitle. Packets of an older serial (before a flush) are skipped.
    public partial class SubtitleDecoder
    {
        public unsafe DecodeResult DecodeNext()
        {
            Verify.State.IsNotDisposed(this, IsDisposed);

            while (true)
            {
                switch (PacketQueue.Dequeue(_packet, _packetInfo))
                {
                    case DequeueStatus.Success:
                        break;

                    case DequeueStatus.Flush:
                        // Only a flush marker of the current serial clears the decoder's buffers;
                        // a stale one is passed over.
                        if (_packetInfo.Serial == PacketQueue.Serial)
                            _codecContext?.FlushBuffers();
                        continue;

                    case DequeueStatus.ReachedEOF:
                        // An end of stream from an older serial is ignored so the loop keeps
                        // waiting for current packets.
                        if (_packetInfo.Serial != PacketQueue.Serial)
                            continue;
                        return DecodeResult.ReachedEOF;

                    case DequeueStatus.Aborted:
                        return DecodeResult.Aborted;

                    default:
                        continue;
                }

                try
                {
                    // A continue inside the try still runs the finally, so the stale packet is
                    // unreferenced before the next dequeue.
                    if (_packetInfo.Serial != PacketQueue.Serial)
                        continue;

                    if (_packetInfo.Stream != _stream)
                    {
                        // The old decoder is disposed first; if the new stream is null,
                        // _codecContext stays null and the packet is reported as Discarded below.
                        Utility.Dispose(ref _codecContext);

                        _stream = _packetInfo.Stream;
                        if (_stream != null)
                            _codecContext = _decoderCodecContextFactory.OpenDecoderFor(_stream);
                    }

                    if (_codecContext == null)
                        return DecodeResult.Discarded;

                    // The previous subtitle's data is dropped before decoding into the reused
                    // object.
                    _subtitle.Unreference();

                    int gotSubtitle = 0;
                    Library.ThrowOnError(lib.avcodec.avcodec_decode_subtitle2(_codecContext.Pointer, _subtitle.Pointer, &gotSubtitle, _packet.Pointer));
                    // A zero flag means the packet was consumed without completing a subtitle,
                    // which counts as Discarded rather than an error.
                    if (gotSubtitle == 0)
                        return DecodeResult.Discarded;

                    _subtitle.UpdateRects();

                    if (SubtitleQueue.Enqueue(_subtitle, _packetInfo) == FrameEnqueueResult.Aborted)
                        return DecodeResult.Aborted;

                    return DecodeResult.Success;
                }
                finally
                {
                    _packet.Unreference();
                }
            }
        }
    }
}
