/*
 * Component states: normal, waiting for or doing a seek, or at end.
 */
namespace Dalledor.FFmpeg {
    public enum PlaybackComponentStatus {
        Normal,
        WaitingForSeek,
        Seeking,
        ReachedEOF,
    }
}
