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
        Compressed
    }
}
