using System;
using Dalledor.Imaging;

namespace Dalledor.IPL;

public partial class LinearContrastTransform
{
    /// <summary>
    /// Counts the values of an 8-bit plane into the 256 bins, which are cleared first. Only Width
    /// bytes of each row are counted, so stride padding is left out.
    /// </summary>
    private static unsafe void CalcHistogramm(int[] histogramm, IntPtr pointer, int width, int height, int stride)
    {
        Array.Clear(histogramm, 0, histogramm.Length);

        byte* row = (byte*)pointer;
        for (int y = 0; y < height; y++, row += stride)
        {
            for (int x = 0; x < width; x++)
            {
                histogramm[row[x]]++;
            }
        }
    }

    /// <summary>
    /// A colour frame is stretched on its luma: it goes to Y, U and V planes in the scratch buffer,
    /// Y is stretched as a grayscale frame is, and the planes go back to BGR24 in output, so the
    /// chroma is kept.
    /// </summary>
    private unsafe void ProcessBGR24(ImageData input, ImageData output)
    {
        int width = input.Width, height = input.Height;
        int planeSize = width * height;
        byte[] buffer = Allocate(planeSize * 3);

        fixed (byte* planes = buffer)
        {
            byte* y = planes;
            byte* u = planes + planeSize;
            byte* v = planes + planeSize * 2;

            ColorSpaceConverter.BGR24_to_YUV444P(
                (byte*)input.Slice0.Pointer, input.Slice0.Stride,
                y, width, u, width, v, width,
                width, height);
            CalcHistogramm(_histogramm, (IntPtr)y, width, height, width);
            CalcCoefficient(_histogramm, width, height, _k1, _k2, _x0, _xn, out var min, out var max, out var f);
            Process(new ImageDataSlice((IntPtr)y, width), width, height, min, max, f);
            ColorSpaceConverter.YUV444P_to_BGR24(
                y, width, u, width, v, width,
                (byte*)output.Slice0.Pointer, output.Slice0.Stride,
                width, height);
        }
    }
}
