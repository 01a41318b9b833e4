/*
 * Start choice: Auto, the default 0, or beginning paused.
 */
namespace Dalledor.FFmpeg {
    public enum StartMode {
        Auto = 0,
        Paused,
    }
}
