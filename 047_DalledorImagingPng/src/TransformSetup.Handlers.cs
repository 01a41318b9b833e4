using Dalledor.Imaging.Png.Native;

namespace Dalledor.Imaging.Png;

/// <summary>
/// The transforms every target format shares: background, alpha and gamma.
/// </summary>
internal abstract unsafe partial class TransformSetup
{
    /// <summary>
    /// Screen gamma the decoded samples are corrected for, when the file names its own gamma.
    /// </summary>
    private const double ScreenGamma = 2.2;

    /// <summary>
    /// A file with a bKGD chunk has its transparent pixels composed over that background.
    /// </summary>
    private void HandleBackground(png_struct* png, png_info* info)
    {
        png_color_16* background;

        if (libpng.png_get_bKGD(png, info, &background) != 0 && background != null)
            libpng.png_set_background(png, background, Constants.PNG_BACKGROUND_GAMMA_FILE, 1, 1.0);
    }

    /// <summary>
    /// Target formats without an alpha channel drop the file's alpha; BGRX32 keeps it in X.
    /// </summary>
    private void HandleAlpha(png_struct* png, int colorType)
    {
        if ((colorType & Constants.PNG_COLOR_MASK_ALPHA) != 0 && TargetFormat != ImageDataFormat.BGRX32)
            libpng.png_set_strip_alpha(png);
    }

    private void HandleGamma(png_struct* png, png_info* info)
    {
        double fileGamma;

        if (libpng.png_get_gAMA(png, info, &fileGamma) != 0)
            libpng.png_set_gamma(png, ScreenGamma, fileGamma);
    }

    /// <summary>
    /// Palette and low-bit grey samples become 8-bit samples.
    /// </summary>
    private protected static void ExpandTo8Bits(png_struct* png, int bitDepth, int colorType)
    {
        if (colorType == Constants.PNG_COLOR_TYPE_PALETTE)
            libpng.png_set_palette_to_rgb(png);

        if ((colorType & Constants.PNG_COLOR_MASK_COLOR) == 0 && bitDepth < 8)
            libpng.png_set_expand_gray_1_2_4_to_8(png);
    }
}
