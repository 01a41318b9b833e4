/*
 * Native color-space codes numbered by position from zero, so reordering or inserting members
 * changes the values the library receives.
 */
namespace Dalledor.Imaging.Jpeg.Native;

internal enum J_COLOR_SPACE
{
    JCS_UNKNOWN,
    JCS_GRAYSCALE,
    JCS_RGB,
    JCS_YCbCr,
    JCS_CMYK,
    JCS_YCCK,

    JCS_EXT_RGB,
    JCS_EXT_RGBX,
    JCS_EXT_BGR,
    JCS_EXT_BGRX,
    JCS_EXT_XBGR,
    JCS_EXT_XRGB,
    JCS_EXT_RGBA,
    JCS_EXT_BGRA,
    JCS_EXT_ABGR,
    JCS_EXT_ARGB,

    JCS_RGB565
}
