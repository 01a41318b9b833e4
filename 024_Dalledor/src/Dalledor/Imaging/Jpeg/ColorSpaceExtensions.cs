namespace Dalledor.Imaging.Jpeg
{
    /// <summary>
    /// Defines a set of extension methods for the <see cref="ColorSpace"/> type.
    /// </summary>
    public static class ColorSpaceExtensions
    {
        /// <summary>
        /// Returns the number of components per pixel in the specified color space.
        /// </summary>
        /// <param name="colorSpace">
        /// A <see cref="ColorSpace"/> value that describes the color space whose
        /// number of components per pixel is requested.
        /// </param>
        /// <returns>The number of components per pixel in the specified color space.</returns>
        public static int GetComponentsCount(this ColorSpace colorSpace)
        {
            // Each listed color space maps to a component count; Unknown and any value not listed
            // fall through to the exception below.
            switch (colorSpace)
            {
                case ColorSpace.Grayscale:
                    return 1;
                case ColorSpace.RGB:
                case ColorSpace.YCbCr:
                case ColorSpace.ExtRGB:
                case ColorSpace.ExtBGR:
                    return 3;
                // Padded X layouts count the unused byte as a component, so every four-byte RGB
                // layout reports 4.
                case ColorSpace.ExtRGBX:
                case ColorSpace.ExtBGRX:
                case ColorSpace.ExtXBGR:
                case ColorSpace.ExtXRGB:
                case ColorSpace.ExtRGBA:
                case ColorSpace.ExtBGRA:
                case ColorSpace.ExtABGR:
                case ColorSpace.ExtARGB:
                    return 4;
                // CMYK and YCCK carry four real channels rather than three plus padding or alpha.
                case ColorSpace.CMYK:
                case ColorSpace.YCCK:
                    return 4;
            }
            // Reached for Unknown or any undefined value, such as one cast from a native
            // color-space number.
            throw new System.ArgumentException($"Unknown {nameof(ColorSpace)}: {colorSpace}", nameof(colorSpace));
        }
    }
}
