/*
 * Receiving a frame yields one, reaches end, or needs input first.
 */
namespace Dalledor.FFmpeg {
    public enum ReceiveFrameResult {
        Success,
        ReachedEOF,
        InputRequired,
    }
}
