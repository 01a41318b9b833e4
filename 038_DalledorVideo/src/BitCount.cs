namespace Dalledor.Video
{
    /// <summary>
    /// Bits per pixel of the frames of a video file; the value is the bitmap header's biBitCount.
    /// </summary>
    public enum BitCount : short
    {
        /// <summary>8-bit grey.</summary>
        Y8 = 8,

        /// <summary>24-bit colour (blue, green, red).</summary>
        RGB24 = 24
    }
}
