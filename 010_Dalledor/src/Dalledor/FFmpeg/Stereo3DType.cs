/*
 * Stereo 3D layouts; _2D needs its underscore since identifiers cannot start with digits.
 */
namespace Dalledor.FFmpeg {
    public enum Stereo3DType {
        _2D,
        SideBySide,
        TopBottom,
        FrameSequence,
        Checkerboard,
        SideBySideQuincunx,
        Lines,
        Columns,
    }
}
