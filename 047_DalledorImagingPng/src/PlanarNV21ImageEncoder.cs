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

    /// <summary>
    /// Plane 1 holds interleaved V,U pairs at half resolution both ways.
    /// </summary>
    protected override void SampleUV(ImageData source, int x, int y, out byte u, out byte v)
    {
        var pair = (byte*)source.Slice1.Pointer + (long)(y / 2) * source.Slice1.Stride + (x / 2) * 2;

        v = pair[0];
        u = pair[1];
    }
}
