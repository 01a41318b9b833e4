/*
 * Outcome of presenting a frame: success, end of file, or aborted.
 */
namespace Dalledor.FFmpeg {
    public enum PresentFrameResult {
        Success,
        ReachedEOF,
        Aborted,
    }
}
