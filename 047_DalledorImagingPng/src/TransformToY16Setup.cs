/*
 * Configures libpng for single-channel 16-bit output: colour images are reduced to gray, and
 * samples under 16 bits are widened.
 */
using Dalledor.Imaging.Png.Native;

namespace Dalledor.Imaging.Png;

internal sealed unsafe class TransformToY16Setup
    : TransformSetup
{
    private TransformToY16Setup()
        : base(ImageDataFormat.Y16)
    {
    }

    public static TransformToY16Setup Instance { get; } = new TransformToY16Setup();

    private protected override void Setup(png_struct* png, png_info* info, int bitDepth, int colorType)
    {
        ExpandTo8Bits(png, bitDepth, colorType);

        if ((colorType & Constants.PNG_COLOR_MASK_COLOR) != 0)
            libpng.png_set_rgb_to_gray_fixed(png, 1, -1, -1);

        // An 8-bit RGB source is therefore turned gray first and then expanded to 16 bits.
        if (bitDepth < 16)
            libpng.png_set_expand_16(png);
    }
}
