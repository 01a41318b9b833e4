/*
 * Native dither-mode codes, 0 for none through 2, matched by position.
 */
namespace Dalledor.Imaging.Jpeg.Native;

internal enum J_DITHER_MODE
{
    JDITHER_NONE,
    JDITHER_ORDERED,
    JDITHER_FS
}
