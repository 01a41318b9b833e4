namespace Dalledor.Imaging
{
    /// <summary>
    /// Describes possible bitmap format when decompression
    /// </summary>
    public enum TargetBmpFormat
    {
        /// <summary>
        /// Defines automatic selection
        /// </summary>
        Auto = 0,
        /// <summary>
        /// RGB24
        /// </summary>
        RGB24bpp = 1,
        /// <summary>
        /// Halftone of 256 colors
        /// </summary>
        DefaultHalftonePalette8bpp = 2
    }
}
