using Dalledor.Imaging.Png.Native;

namespace Dalledor.Imaging.Png;

/// <summary>
/// Stateless singleton that fixes the target format to Y16.
/// </summary>
internal sealed unsafe class TransformToY16Setup
    : TransformSetup
{
    private TransformToY16Setup()
        : base(ImageDataFormat.Y16)
    {
    }

    public static TransformToY16Setup Instance { get; } = new TransformToY16Setup();
}
