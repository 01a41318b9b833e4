/*
 * GDI stretch-blit modes, with 0 and 87 marking failure results.
 */
namespace Native;

enum StretchBltMode
{
    INVALID = 0,
    INVALID_PARAMETER = 87,
    BLACKONWHITE = 1,
    WHITEONBLACK = 2,
    COLORONCOLOR = 3,
    HALFTONE = 4
}
