/*
 * Base for the decode transforms. Each subclass targets one output format and registers its own
 * libpng transforms in Setup.
 */
using Dalledor.Imaging.Png.Native;

namespace Dalledor.Imaging.Png;

internal abstract unsafe partial class TransformSetup
{
    protected TransformSetup(ImageDataFormat targetFormat)
    {
        this.TargetFormat = targetFormat;
    }

    public ImageDataFormat TargetFormat { get; }

    private protected abstract void Setup(png_struct* png, png_info* info, int bitDepth, int colorType);

    public void Configure(png_struct* png, png_info* info, int bitDepth, int colorType)
    {
        // For every subclass, the format-specific transforms go first, followed by background,
        // alpha and gamma handling in that order.
        Setup(png, info, bitDepth, colorType);

        HandleBackground(png, info);
        HandleAlpha(png, colorType);
        HandleGamma(png, info);
    }
}
