/*
 * Native color-transform codes: JCT_NONE is 0 and JCT_SUBTRACT_GREEN is 1.
 */
namespace Dalledor.Imaging.Jpeg.Native;

internal enum J_COLOR_TRANSFORM
{
    JCT_NONE,
    JCT_SUBTRACT_GREEN
}
