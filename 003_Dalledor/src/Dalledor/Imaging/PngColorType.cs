namespace Dalledor.Imaging
{
    /// <summary>
    /// <para>Values uses in bitfield to declare available color formats</para>
    /// <para>Grayscale, Palette and RGB are mutually exclusive values and can not be combined with flags.</para>
    /// <para>If Plte is set then Palette is set as well, Rgb is treated as RgbPlte, so not available and Grayscale is treated as GraysclePlte, so not available too</para>
    /// </summary>
    public enum PngColorType
    {
        /// <summary>
        /// Unknown is -1 so it never clashes with a PNG colour type byte, which is never negative.
        /// </summary>
        Unknown = -1,
        /// <summary>
        /// Only Grayscale color format is in use and is available
        /// </summary>
        Grayscale = 0,
        /// <summary>
        /// Only RGB color format is in use and is available
        /// </summary>
        RGB = 2,
        /// <summary>
        /// Palettte is in use and all data are handled like 8bit values to gray or color table
        /// </summary>
        Palette = 3,
        /// <summary>
        /// Grayscalle data with alpha channel for transparency, 16bits per pixel, low byte is gray, high byte is alpha for easy gray alpha combining into 16bit grayscale
        /// 8bit combining into 16bit grayscale with alpha format is :
        /// A1G1 A2G2 A3G3...
        /// if viewed as little endian 16bit values on intel/amd processor (which is little endian as well)
        /// </summary>
        GrayscaleAlpha = 4,
        /// <summary>
        /// RGB color format with alhpa channel, 32 bits per pixel, 8bits per channel
        /// </summary>
        RGBAlpha = 6,
    }
}
