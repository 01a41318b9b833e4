namespace Dalledor.Imaging
{
    /// <summary>
    /// Represents custom options for saving image as BMP file.
    /// </summary>
    public class BmpImageWriteOptions
    {
        /// <summary>
        /// 3780 pixels per meter is about 96 DPI.
        /// </summary>
        internal const int DefaultPixelsPerMeterX = 3780;
        internal const int DefaultPixelsPerMeterY = 3780;
        /// <summary>
        /// Auto chooses 8bpp for Y8 and Y16 sources and 24bpp for the rest.
        /// </summary>
        internal const TargetBmpFormat DefaultFormat = TargetBmpFormat.Auto;

        /// <summary>
        /// Gets or sets target format which image is saved as.
        /// </summary>
        public TargetBmpFormat Format { get; set; }

        /// <summary>
        /// Gets or sets image resolution in horizontal direction.
        /// </summary>
        public int PixelsPerMeterX { get; set; } = DefaultPixelsPerMeterX;

        /// <summary>
        /// Gets or sets image resolution in vertical direction.
        /// </summary>
        public int PixelsPerMeterY { get; set; } = DefaultPixelsPerMeterY;
    }
}
