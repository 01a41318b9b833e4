using Dalledor.Imaging.Png.Native;

namespace Dalledor.Imaging.Png;

/// <summary>
/// Stateless singleton that fixes the target format to Y8.
/// </summary>
internal sealed unsafe class TransformToY8Setup
    : TransformSetup
{
    private TransformToY8Setup()
        : base(ImageDataFormat.Y8)
    {
    }

    public static TransformToY8Setup Instance { get; } = new TransformToY8Setup();
}
