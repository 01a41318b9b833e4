/*
 * Configures libpng so decoded pixels come out as 8-bit samples in blue, green, red order, with
 * gray widened to three channels.
 */
using Dalledor.Imaging.Png.Native;

namespace Dalledor.Imaging.Png;

internal sealed unsafe class TransformToBGR24Setup
    : TransformSetup
{
    private TransformToBGR24Setup()
        : base(ImageDataFormat.BGR24)
    {
    }

    public static TransformToBGR24Setup Instance { get; } = new TransformToBGR24Setup();

    private protected override void Setup(png_struct* png, png_info* info, int bitDepth, int colorType)
    {
        ExpandTo8Bits(png, bitDepth, colorType);

        // A colour type without the colour bit is gray and is widened to three channels, so a
        // 16-bit gray image gets both this step and the strip below.
        if ((colorType & Constants.PNG_COLOR_MASK_COLOR) == 0)
            libpng.png_set_gray_to_rgb(png);

        if (bitDepth == 16)
            libpng.png_set_strip_16(png);

        libpng.png_set_bgr(png);
    }
}
