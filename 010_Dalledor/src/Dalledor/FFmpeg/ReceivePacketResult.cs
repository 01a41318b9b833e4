/*
 * Receiving a packet yields one, reaches end, or needs input first.
 */
namespace Dalledor.FFmpeg {
    public enum ReceivePacketResult {
        Success,
        ReachedEOF,
        InputRequired,
    }
}
