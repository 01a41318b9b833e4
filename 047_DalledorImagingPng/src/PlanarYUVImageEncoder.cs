/*
 * Supplies chroma for planar YUV sources whose U and V samples sit in planes 1 and 2. Pixel
 * coordinates are divided by the format's subsampling factors to find the chroma sample.
 */
using System.Buffers;
using System.Runtime.CompilerServices;

namespace Dalledor.Imaging.Png;

internal sealed unsafe class PlanarYUVImageEncoder
    : YUVImageEncoder
{
    private PlanarYUVImageEncoder()
    {
    }

    public static PlanarYUVImageEncoder Instance { get; } = new PlanarYUVImageEncoder();

    /// <summary>
    /// U and V are in planes 1 and 2, subsampled by the format's chroma factors.
    /// </summary>
    protected override void SampleUV(ImageData source, int x, int y, out byte u, out byte v)
    {
        var format = source.Format;
        // Max guards against a zero factor. With a factor of 2, x = 5 reads chroma column 2.
        var cx = x / System.Math.Max(1, format.HChromaSubSamplingFactor);
        var cy = y / System.Math.Max(1, format.VChromaSubSamplingFactor);

        u = ((byte*)source.Slice1.Pointer)[(long)cy * source.Slice1.Stride + cx];
        v = ((byte*)source.Slice2.Pointer)[(long)cy * source.Slice2.Stride + cx];
    }
}
