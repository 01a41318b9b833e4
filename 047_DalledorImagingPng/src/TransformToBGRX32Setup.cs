/*
 * Configures libpng for four-byte BGR pixels. As for BGR24, samples are brought to 8 bits, gray is
 * widened and the channel order is reversed, and a fourth byte is added when the image lacks
 * alpha.
 */
using Dalledor.Imaging.Png.Native;

namespace Dalledor.Imaging.Png;

internal sealed unsafe class TransformToBGRX32Setup
    : TransformSetup
{
    private TransformToBGRX32Setup()
        : base(ImageDataFormat.BGRX32)
    {
    }

    public static TransformToBGRX32Setup Instance { get; } = new TransformToBGRX32Setup();

    private protected override void Setup(png_struct* png, png_info* info, int bitDepth, int colorType)
    {
        ExpandTo8Bits(png, bitDepth, colorType);

        if ((colorType & Constants.PNG_COLOR_MASK_COLOR) == 0)
            libpng.png_set_gray_to_rgb(png);

        if (bitDepth == 16)
            libpng.png_set_strip_16(png);

        libpng.png_set_bgr(png);

        // Without alpha, 0xff is placed after each pixel's colour bytes; with alpha, the alpha
        // byte fills that slot instead.
        if ((colorType & Constants.PNG_COLOR_MASK_ALPHA) == 0)
            libpng.png_set_filler(png, 0xff, Constants.PNG_FILLER_AFTER);
    }
}
