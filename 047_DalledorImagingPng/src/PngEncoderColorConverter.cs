/*
 * Compresses images to PNG with the row writer given at construction. Every entry point, whether
 * it takes ImageData or image matrices with optional source rectangles, ends in one call to
 * Compress. Matrix inputs stay locked for the length of that call and are released after it.
 */
using Dalledor.Imaging.Png.Native;

namespace Dalledor.Imaging.Png;

internal sealed unsafe partial class PngEncoderColorConverter
    : BaseColorConverter
    , ICompressor
{
    readonly InternalImageEncoder _encoder;

    public PngEncoderColorConverter(ImageDataFormat from, ImageDataFormat to, InternalImageEncoder encoder)
        : base(from, to)
    {
        Verify.Argument.IsNotNull(encoder, nameof(encoder));

        _encoder = encoder;
    }

    /// <summary>
    /// Plain conversions carry no options, so they use the defaults.
    /// </summary>
    protected override void ConvertCore(ImageData source, ImageData target) =>
        Compress(source, target, PngEncoderOptions.Defaults);

    /// <summary>
    /// Null, or any parameters other than PngEncoderOptions, fall back to the defaults instead of
    /// failing.
    /// </summary>
    static PngEncoderOptions GetParams(CompressionParameters? cparams) => cparams as PngEncoderOptions
        ?? PngEncoderOptions.Defaults;

    public void Convert(ImageData source, ImageData target, CompressionParameters? cparams) =>
        Compress(source, target, GetParams(cparams));

    public void ConvertMatrix(IImageMatrix source, IImageMatrix target, CompressionParameters? cparams)
    {
        // The source is locked before the target, and using disposes them in reverse order once
        // Compress returns or throws.
        using var src = source.LockData();
        using var dst = target.LockData();
        Compress(src, dst, GetParams(cparams));
    }

    public void ConvertMatrix(IImageMatrix source, Primitives.Rectangle srcRect, IImageMatrix target, CompressionParameters? cparams)
    {
        // Only the rectangle's area of the source is locked and compressed.
        using var src = source.LockData(srcRect);
        using var dst = target.LockData();
        Compress(src, dst, GetParams(cparams));
    }

    public void ConvertToMatrix(ImageData source, IImageMatrix target, CompressionParameters? cparams)
    {
        using var dst = target.LockData();
        Compress(source, dst, GetParams(cparams));
    }

    public void ConvertFromMatrix(IImageMatrix source, ImageData target, CompressionParameters? cparams)
    {
        using var src = source.LockData();
        Compress(src, target, GetParams(cparams));
    }

    public void ConvertFromMatrix(IImageMatrix source, Primitives.Rectangle srcRect, ImageData target, CompressionParameters? cparams)
    {
        using var src = source.LockData(srcRect);
        Compress(src, target, GetParams(cparams));
    }
}
