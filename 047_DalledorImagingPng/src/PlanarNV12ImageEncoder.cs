using System.Runtime.CompilerServices;

namespace Dalledor.Imaging.Png;

/// <summary>
/// Singleton with all settings inherited from YUVImageEncoder.
/// </summary>
internal sealed unsafe class PlanarNV12ImageEncoder
    : YUVImageEncoder
{
    private PlanarNV12ImageEncoder()
    {
    }

    public static PlanarNV12ImageEncoder Instance { get; } = new PlanarNV12ImageEncoder();
}
