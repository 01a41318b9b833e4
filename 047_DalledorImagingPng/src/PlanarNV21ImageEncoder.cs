using System.Runtime.CompilerServices;

namespace Dalledor.Imaging.Png;

/// <summary>
/// Singleton with all settings inherited from YUVImageEncoder.
/// </summary>
internal sealed unsafe class PlanarNV21ImageEncoder
    : YUVImageEncoder
{
    private PlanarNV21ImageEncoder()
    {
    }

    public static PlanarNV21ImageEncoder Instance { get; } = new PlanarNV21ImageEncoder();
}
