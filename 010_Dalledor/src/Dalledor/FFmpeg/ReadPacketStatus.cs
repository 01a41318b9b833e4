/*
 * Outcome of reading a packet, keeping recoverable errors apart from aborts and discards.
 */
namespace Dalledor.FFmpeg {
    public enum ReadPacketStatus {
        Success,
        ReachedEOF,
        Discarded,
        RecoverableError,
        Aborted,
    }
}
