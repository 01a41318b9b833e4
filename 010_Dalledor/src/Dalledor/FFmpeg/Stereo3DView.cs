/*
 * Which stereo view a frame holds: both packed, left, or right.
 */
namespace Dalledor.FFmpeg {
    public enum Stereo3DView {
        Packed,
        Left,
        Right,
    }
}
