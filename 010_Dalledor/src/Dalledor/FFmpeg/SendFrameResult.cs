/*
 * Sending a frame succeeds, reaches end, or reports available output.
 */
namespace Dalledor.FFmpeg {
    public enum SendFrameResult {
        Success,
        ReachedEOF,
        OutputAvailable,
    }
}
