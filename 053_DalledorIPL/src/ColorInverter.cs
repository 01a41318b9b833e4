/*
 * Inverts an 8-bit-per-pixel image from a source buffer into a destination buffer. The ImageData
 * overload forwards to the pointer overload, which reads raw pointers and strides from each slice
 * and hands them to one of the inv_8bpp kernels. In Auto mode the kernel is chosen by CPU support
 * and image width; an explicitly requested instruction set throws NotSupportedException when the
 * CPU lacks it.
 */
using System;
using System.Runtime.Intrinsics.X86;
using Dalledor.Imaging;

namespace Dalledor.IPL;

/// <summary>
/// Инвертор цветов
/// </summary>
public static class ColorInverter
{
    /// <summary>
    /// Инвертирует изображение
    /// </summary>
    /// <param name="src">Исходное изображение</param>
    /// <param name="dst">Целевое изображение</param>
    /// <param name="method">Метод инвертирования</param>
    public static void Invert8bpp(
        ImageData src,
        ImageData dst,
        ColorInverterMethod method = ColorInverterMethod.Auto)
    {
        // Only Slice0 of each image is processed, and only the source's Width and Height are
        // passed, so dst is treated as having the source's dimensions.
        Invert8bpp(
            src: src.Slice0,
            dst: dst.Slice0,
            width: src.Width,
            height: src.Height,
            method: method);
    }

    /// <summary>
    /// Инвертирует изображение
    /// </summary>
    /// <param name="src">Исходное изображение</param>
    /// <param name="dst">Целевое изображение</param>
    /// <param name="width">Ширина исходного и целевого изображения</param>
    /// <param name="height">Высота исходного и целевого изображения</param>
    /// <param name="method">Метод инвертирования</param>
    public static unsafe void Invert8bpp(
        ImageDataSlice src,
        ImageDataSlice dst,
        int width,
        int height,
        ColorInverterMethod method = ColorInverterMethod.Auto)
    {
        byte* source = (byte*)src.Pointer;
        byte* destination = (byte*)dst.Pointer;
        // Strides go separately to each kernel, so source and destination rows may have different
        // padding.
        int srcStride = src.Stride;
        int dstStride = dst.Stride;

        switch (method)
        {
            case ColorInverterMethod.Auto:
                // The thresholds 32 and 16 are the byte widths of one AVX2 and one SSE2 register;
                // a 20-pixel row on an AVX2 machine goes to the SSE2 kernel.
                if (Avx2.IsSupported && width >= 32)
                {
                    inv_8bpp.avx2.exec(source, srcStride, destination, dstStride, width, height);
                }
                else if (Sse2.IsSupported && width >= 16)
                {
                    inv_8bpp.sse2.exec(source, srcStride, destination, dstStride, width, height);
                }
                else
                {
                    inv_8bpp.@default.exec(source, srcStride, destination, dstStride, width, height);
                }
                break;
            case ColorInverterMethod.Default:
                inv_8bpp.@default.exec(source, srcStride, destination, dstStride, width, height);
                break;
            case ColorInverterMethod.Sse2:
                // An explicit choice never falls back to another kernel, and no minimum width is
                // checked here.
                if (!Sse2.IsSupported)
                {
                    throw new NotSupportedException();
                }
                inv_8bpp.sse2.exec(source, srcStride, destination, dstStride, width, height);
                break;
            case ColorInverterMethod.Avx2:
                if (!Avx2.IsSupported)
                {
                    throw new NotSupportedException();
                }
                inv_8bpp.avx2.exec(source, srcStride, destination, dstStride, width, height);
                break;
            // Reached for values outside the named members, such as an integer cast to the enum.
            default:
                throw new ArgumentException($"Unknown method: {method}", nameof(method));
        }
    }
}
