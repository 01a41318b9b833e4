namespace Dalledor.Imaging
{
    /// <summary>
    /// Defines the type of ImageDataFormat
    /// </summary>
    public enum ImageDataFormatType
    {
        Packed,
        Planar,
        Indexed,
        Compressed,
        /// <summary>
        /// A whole image file that GDI+'s Bitmap decodes, held in Slice0 as one block of Stride bytes.
        /// </summary>
        Bitmap,
        /// <summary>
        /// Raw bytes held in Slice0 as one block of Stride bytes, compact rows one after another.
        /// </summary>
        NativeRawByteContinuousCompactRowsArray
    }
}
