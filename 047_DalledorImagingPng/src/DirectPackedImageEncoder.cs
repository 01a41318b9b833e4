namespace Dalledor.Imaging.Png;

internal class DirectPackedImageEncoder : InternalImageEncoder
{
    /// <summary>
    /// By default writes 8-bit RGB without the BGR flag. Subclasses override these settings through
    /// the constructor.
    /// </summary>
    public DirectPackedImageEncoder(int bitDepth = 8, int colorType = png_h.C.PNG_COLOR_TYPE_RGB, bool setBGR = false)
        : base(bitDepth, colorType, setBGR)
    {
    }
}
