/*
 * Native color-format codes; the values 0 to 6 mirror the public ColorFormat enum one for one.
 */
namespace Dalledor.OpenVINO.Native;

internal enum colorformat_e
{
    RAW = 0,
    RGB = 1,
    BGR = 2,
    RGBX = 3,
    BGRX = 4,
    NV12 = 5,
    I420 = 6
}
