/*
 * Configures libpng for single-channel 8-bit output: colour images are reduced to gray, and 16-bit
 * samples are stripped to 8.
 */
using Dalledor.Imaging.Png.Native;

namespace Dalledor.Imaging.Png;

internal sealed unsafe class TransformToY8Setup
    : TransformSetup
{
    private TransformToY8Setup()
        : base(ImageDataFormat.Y8)
    {
    }

    public static TransformToY8Setup Instance { get; } = new TransformToY8Setup();

    private protected override void Setup(png_struct* png, png_info* info, int bitDepth, int colorType)
    {
        ExpandTo8Bits(png, bitDepth, colorType);

        // Tests the colour bit of the file's colour type, so gray sources skip the conversion.
        if ((colorType & Constants.PNG_COLOR_MASK_COLOR) != 0)
            libpng.png_set_rgb_to_gray_fixed(png, 1, -1, -1);

        if (bitDepth == 16)
            libpng.png_set_strip_16(png);
    }
}
