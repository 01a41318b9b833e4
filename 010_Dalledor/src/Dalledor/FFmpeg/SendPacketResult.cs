/*
 * Sending a packet succeeds, reaches end, or reports available output.
 */
namespace Dalledor.FFmpeg {
    public enum SendPacketResult {
        Success,
        ReachedEOF,
        OutputAvailable,
    }
}
