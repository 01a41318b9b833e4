using Dalledor.Imaging.Png.Native;

namespace Dalledor.Imaging.Png;

/// <summary>
/// Stateless singleton that fixes the target format to BGRX32.
/// </summary>
internal sealed unsafe class TransformToBGRX32Setup
    : TransformSetup
{
    private TransformToBGRX32Setup()
        : base(ImageDataFormat.BGRX32)
    {
    }

    public static TransformToBGRX32Setup Instance { get; } = new TransformToBGRX32Setup();
}
