/*
 * Base of the per-format PNG row writers. It stores the bit depth, colour type and BGR flag fixed
 * at construction, and each subclass implements WriteImage to push rows into a png struct.
 */
using Dalledor.Imaging.Png.Native;
using System.Runtime.CompilerServices;

namespace Dalledor.Imaging.Png;

internal abstract unsafe class InternalImageEncoder
{
    protected InternalImageEncoder(int bitDepth = 8, int colorType = png_h.C.PNG_COLOR_TYPE_RGB, bool setBGR = false)
    {
        this.BitDepth = bitDepth;
        this.ColorType = colorType;
        this.SetBGR = setBGR;
    }

    public int BitDepth { get; }
    public int ColorType { get; }
    public bool SetBGR { get; }

    public abstract void WriteImage(png_struct* png, int passes, ImageData source);

    /// <summary>
    /// Saturates to the range 0 to 255: -5 becomes 0, 300 becomes 255 and 128 stays 128.
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    protected static byte ClampToByteRange(int n)
    {
        if (n <= 0)
        {
            return (byte)(0);
        }
        else if (n > 255)
        {
            return (byte)(255);
        }
        else
        {
            return (byte)n;
        }
    }
}
