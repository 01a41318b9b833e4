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

    /// <summary>
    /// Plane 1 holds interleaved U,V pairs at half resolution both ways.
    /// </summary>
    protected override void SampleUV(ImageData source, int x, int y, out byte u, out byte v)
    {
        var pair = (byte*)source.Slice1.Pointer + (long)(y / 2) * source.Slice1.Stride + (x / 2) * 2;

        u = pair[0];
        v = pair[1];
    }
}
