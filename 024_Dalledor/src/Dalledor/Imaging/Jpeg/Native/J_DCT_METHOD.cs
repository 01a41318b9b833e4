/*
 * Native DCT selector codes 0 to 2, matched to the library by position.
 */
namespace Dalledor.Imaging.Jpeg.Native;

internal enum J_DCT_METHOD
{
    JDCT_ISLOW,
    JDCT_IFAST,
    JDCT_FLOAT
}
