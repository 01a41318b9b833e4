/*
 * Queue entry kinds: packet, flush or end of stream; internal by default.
 */
namespace Dalledor.FFmpeg {
    enum PacketQueueEntryType {
        Packet,
        Flush,
        EndOfStream,
    }
}
