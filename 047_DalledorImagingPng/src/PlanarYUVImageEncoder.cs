using System.Buffers;
using System.Runtime.CompilerServices;

namespace Dalledor.Imaging.Png;

/// <summary>
/// Singleton with all settings inherited from YUVImageEncoder.
/// </summary>
internal sealed unsafe class PlanarYUVImageEncoder
    : YUVImageEncoder
{
    private PlanarYUVImageEncoder()
    {
    }

    public static PlanarYUVImageEncoder Instance { get; } = new PlanarYUVImageEncoder();
}
