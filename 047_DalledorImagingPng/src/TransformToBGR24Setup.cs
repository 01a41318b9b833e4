using Dalledor.Imaging.Png.Native;

namespace Dalledor.Imaging.Png;

/// <summary>
/// Stateless singleton that fixes the target format to BGR24.
/// </summary>
internal sealed unsafe class TransformToBGR24Setup
    : TransformSetup
{
    private TransformToBGR24Setup()
        : base(ImageDataFormat.BGR24)
    {
    }

    public static TransformToBGR24Setup Instance { get; } = new TransformToBGR24Setup();
}
