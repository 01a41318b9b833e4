/*
 * Public pixel-layout choices, listed in the same order as J_COLOR_SPACE so their numeric values
 * match.
 */
namespace Dalledor.Imaging.Jpeg;

public enum ColorSpace
{
    Unknown,
    Grayscale,
    RGB,
    YCbCr,
    CMYK,
    YCCK,
    ExtRGB,
    ExtRGBX,
    ExtBGR,
    ExtBGRX,
    ExtXBGR,
    ExtXRGB,
    ExtRGBA,
    ExtBGRA,
    ExtABGR,
    ExtARGB,
    RGB565
}
