/*
 * Converts PNG data to a packed format by passing the source, target pointer and stride to
 * PngImage.DecodeTo together with a transform setup. The setup is required at construction and
 * fixed afterwards.
 */
using Dalledor.Imaging.Png.Native;
using System.Runtime.CompilerServices;

namespace Dalledor.Imaging.Png;

internal sealed unsafe class PngDecoderColorConverter
    : BaseToPackedColorConverter
{
    public PngDecoderColorConverter(ImageDataFormat from, ImageDataFormat to, TransformSetup transformSetup)
        : base(from, to)
    {
        Verify.Argument.IsNotNull(transformSetup, nameof(transformSetup));

        this.TransformSetup = transformSetup;
    }

    private TransformSetup TransformSetup { get; }

    protected override void ConvertCore(ImageData source, System.IntPtr target, int targetStride) =>
        PngImage.DecodeTo(source, target, targetStride, TransformSetup);
}
