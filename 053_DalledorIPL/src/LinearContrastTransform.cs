/*
 * Stretches image contrast linearly. Each call builds a luma histogram and picks low and high cut
 * levels by discarding fractions of pixels from each end of a search window. Values between the
 * cuts are mapped onto 0..255 and the rest are clipped. A per-format table routes the public
 * Process calls to in-place or input-to-output handlers. For planar and NV formats only luma is
 * stretched. Formats missing from the table are left as they are in place, or only converted when
 * an output is given.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Dalledor.Imaging;

namespace Dalledor.IPL;

public partial class LinearContrastTransform: IColorImageTransform
{
    /// <summary>
    /// k1 and k2 are the fractions of all pixels cut from the dark and bright ends; x0 and xn are
    /// the levels where those two searches start.
    /// </summary>
    private readonly double _k1, _k2;
    private readonly byte _x0, _xn;
    /// <summary>
    /// One 256-bin histogram, reused by every Process call on this instance.
    /// </summary>
    private readonly int[] _histogramm;
    /// <summary>
    /// Weak reference, so a scratch buffer can be reused between calls yet still be reclaimed by
    /// the garbage collector.
    /// </summary>
    private readonly WeakReference<byte[]> _cache;

    public LinearContrastTransform(double k1, double k2, byte x0, byte xn)
    {
        _k1 = k1;
        _k2 = k2;
        _x0 = x0;
        _xn = xn;
        _histogramm = new int[256];
        _cache = new WeakReference<byte[]>(null);

        _formatOptions = new Dictionary<ImageDataFormat, FormatOptions>
        {
            [ImageDataFormat.Y8] = new FormatOptions(this.ProcessY8, this.ProcessY8),
            [ImageDataFormat.BGR24] = new FormatOptions(this.ProcessBGR24, this.ProcessBGR24),
            [ImageDataFormat.NV12] = new FormatOptions(this.ProcessY8, this.ProcessPlanarNV),
            [ImageDataFormat.NV21] = new FormatOptions(this.ProcessY8, this.ProcessPlanarNV),
            [ImageDataFormat.YUV410P] = new FormatOptions(this.ProcessY8, this.ProcessPlanarYUV),
            [ImageDataFormat.YUV411P] = new FormatOptions(this.ProcessY8, this.ProcessPlanarYUV),
            [ImageDataFormat.YUV420P] = new FormatOptions(this.ProcessY8, this.ProcessPlanarYUV),
            [ImageDataFormat.YUV422P] = new FormatOptions(this.ProcessY8, this.ProcessPlanarYUV),
            [ImageDataFormat.YUV444P] = new FormatOptions(this.ProcessY8, this.ProcessPlanarYUV),
        };
    }

    private byte[] Allocate(int size)
    {
        // Reuses the cached buffer while it is alive and large enough; the returned array may be
        // longer than size.
        if (_cache.TryGetTarget(out var buffer))
        {
            if (buffer.Length >= size) { return buffer; }
            _cache.SetTarget(null);
        }
        buffer = new byte[size];
        _cache.SetTarget(buffer);
        return buffer;
    }

    private static void CalcCoefficient(int[] histogramm, int width, int height, double k1, double k2, byte x0, byte xn,
                                        out byte yMin, out byte yMax, out double k)
    {
        int pixels = width * height;
        int sum = 0;
        yMin = 0;
        double prod = pixels * k1;
        // Walks up from x0 adding bin counts and stops on the first bin after the running sum
        // passes pixels*k1, so yMin ends one past the last bin added, capped at 255. Example: 100
        // pixels with k1 = 0.05 gives prod 5; if bins 0 and 1 hold 3 and 4, the sum reaches 7
        // after bin 1, so yMin is 2.
        for (yMin = x0; yMin < 255; yMin++)
        {
            if (sum > prod) { break; }
            sum += histogramm[yMin];
        }

        sum = 0;
        yMax = 0;
        prod = pixels * k2;
        // Mirror search downward from xn for the bright cut, stopping at 0 at the latest.
        for (yMax = xn; yMax > 0; yMax--)
        {
            if (sum > prod) { break; }
            sum += histogramm[yMax];
        }

        // The slope maps the cut range onto 0..255. Equal cuts give infinity from the double
        // division, which is replaced by 255, as is any slope above 255. Example: yMin 2 and yMax
        // 200 give k ≈ 1.288.
        k = 255.0 / (yMax - yMin);
        if (k > 255 || double.IsInfinity(k)) { k = 255.0; }
    }

    private static unsafe void Process(ImageData imageData, byte min, byte max, double k)
    {
        byte* it = (byte*)imageData.Slice0.Pointer;
        byte* end = it + imageData.Slice0.Stride * imageData.Height;
        while (it != end)
        {
            byte* row = it;
            // Only the first Width bytes of each row are touched; bytes between Width and Stride
            // are skipped.
            byte* rowEnd = it + imageData.Width;
            while (row != rowEnd)
            {
                byte d = *row;
                // Values at or below min become 0 and values at or above max become 255. The rest
                // are scaled and truncated: d = 100 with min 2 and k ≈ 1.288 gives 126.
                if (d <= min) { *(sbyte*)row = 0; }
                else if (d >= max) { *(sbyte*)row = unchecked((sbyte)255); }
                else { *row = (byte)((d - min) * k); }
                row++;
            }

            it += imageData.Slice0.Stride;
        }
    }
    private static unsafe void Process(ImageDataSlice slice, int width, int height, byte min, byte max, double k)
    {
        byte* it = (byte*)slice.Pointer;
        byte* end = it + slice.Stride * height;
        while (it != end)
        {
            byte* row = it;
            byte* rowEnd = it + width;
            while (row != rowEnd)
            {
                byte d = *row;
                if (d <= min) { *(sbyte*)row = 0; }
                else if (d >= max) { *(sbyte*)row = unchecked((sbyte)255); }
                else { *row = (byte)((d - min) * k); }
                row++;
            }

            it += slice.Stride;
        }
    }

    /// <summary>
    /// Reads input and writes the mapped luma into output, with each side advancing by its own
    /// stride; the number of rows comes from the input's height.
    /// </summary>
    private static unsafe void Process(ImageData input, ImageData output, byte min, byte max, double k)
    {
        byte* pSrc = (byte*)input.Slice0.Pointer;
        byte* pDst = (byte*)output.Slice0.Pointer;
        byte* end = pSrc + input.Slice0.Stride * input.Height;
        while (pSrc != end)
        {
            for (int x = 0; x < input.Width; x++)
            {
                byte* s = pSrc + x;
                byte* d = pDst + x;
                byte t = *s;
                if (t <= min) { *(sbyte*)d = 0; }
                else if (t >= max) { *(sbyte*)d = unchecked((sbyte)255); }
                else { *d = (byte)((t - min) * k); }
            }

            pSrc += input.Slice0.Stride;
            pDst += output.Slice0.Stride;
        }
    }


    private void ProcessY8(ImageData imageData)
    {
        // The histogram must be filled before CalcCoefficient reads it, and the coefficients must
        // be computed before the pixels are rewritten.
        CalcHistogramm(_histogramm, imageData.Slice0.Pointer, imageData.Width, imageData.Height, imageData.Slice0.Stride);
        CalcCoefficient(_histogramm, imageData.Width, imageData.Height, _k1, _k2, _x0, _xn, out var min, out var max, out var f);
        Process(imageData, min, max, f);
    }

    private void ProcessY8(ImageData input, ImageData output)
    {
        CalcHistogramm(_histogramm, input.Slice0.Pointer, input.Width, input.Height, input.Slice0.Stride);
        CalcCoefficient(_histogramm, input.Width, input.Height, _k1, _k2, _x0, _xn, out var min, out var max, out var f);
        Process(input, output, min, max, f);
    }

    private void ProcessBGR24(ImageData imageData)
    {
        ProcessBGR24(imageData, imageData);
    }

    private unsafe void ProcessPlanarYUV(ImageData input, ImageData output)
    {
        var histogramm = _histogramm;
        CalcHistogramm(histogramm, input.Slice0.Pointer, input.Width, input.Height, input.Slice0.Stride);
        CalcCoefficient(_histogramm, input.Width, input.Height, _k1, _k2, _x0, _xn, out var min, out var max, out var f);
        Process(input, output, min, max, f);
        int width = input.Width, height = input.Height;
        var hScale = input.Format.HChromaSubSamplingFactor;
        var vScale = input.Format.VChromaSubSamplingFactor;
        // Chroma planes are subsampled, so their size uses ceiling division: width 101 with factor
        // 2 gives 51 columns.
        width = (width + hScale - 1) / hScale;
        height = (height + vScale - 1) / vScale;
        // Both chroma planes are copied unchanged; only luma gets the contrast stretch.
        ColorSpaceConverter.Y8_to_Y8(
            (byte*)input.Slice1.Pointer, input.Slice1.Stride,
            (byte*)output.Slice1.Pointer, output.Slice1.Stride,
            width, height);
        ColorSpaceConverter.Y8_to_Y8(
            (byte*)input.Slice2.Pointer, input.Slice2.Stride,
            (byte*)output.Slice2.Pointer, output.Slice2.Stride,
            width, height);
    }

    private unsafe void ProcessPlanarNV(ImageData input, ImageData output)
    {
        var histogramm = _histogramm;
        CalcHistogramm(histogramm, input.Slice0.Pointer, input.Width, input.Height, input.Slice0.Stride);
        CalcCoefficient(_histogramm, input.Width, input.Height, _k1, _k2, _x0, _xn, out var min, out var max, out var f);
        Process(input, output, min, max, f);
        int width = input.Width, height = input.Height;
        var hScale = input.Format.HChromaSubSamplingFactor;
        var vScale = input.Format.VChromaSubSamplingFactor;
        width = (width + hScale - 1) / hScale;
        height = (height + vScale - 1) / vScale;
        // NV formats keep chroma in one interleaved plane, copied here unchanged via Y16_to_Y16
        // over the subsampled size.
        ColorSpaceConverter.Y16_to_Y16(
            (byte*)input.Slice1.Pointer, input.Slice1.Stride,
            (byte*)output.Slice1.Pointer, output.Slice1.Stride,
            width, height);
    }

    [StructLayout(LayoutKind.Auto)]
    private sealed class FormatOptions
    {
        public FormatOptions(Action<ImageData> processInPlace, Action<ImageData, ImageData> process)
        {
            this.ProcessInPlace = processInPlace;
            this.Process = process;
        }

        public Action<ImageData> ProcessInPlace { get; }

        public Action<ImageData, ImageData> Process { get; }
    }

    /// <summary>
    /// Maps each supported format to its handlers. In-place calls for NV and planar formats use
    /// ProcessY8, which stretches luma and leaves chroma untouched.
    /// </summary>
    private readonly Dictionary<ImageDataFormat, FormatOptions> _formatOptions;

    public void Process(ImageData imageData)
    {
        Verify.Argument.IsNotNull(imageData, nameof(imageData));
        if (_formatOptions.TryGetValue(imageData.Format, out var options))
        {
            options.ProcessInPlace.Invoke(imageData);
        }
    }

    public void Process(ImageData input, ImageData output)
    {
        Verify.Argument.IsNotNull(input, nameof(input));
        Verify.Argument.IsNotNull(output, nameof(output));
        if (_formatOptions.TryGetValue(input.Format, out var options))
        {
            options.Process.Invoke(input, output);
        }
        else
        {
            // With no handler, the input is only converted into output, with no contrast change.
            ColorSpaceConverter.Convert(input, output);
        }
    }
}
