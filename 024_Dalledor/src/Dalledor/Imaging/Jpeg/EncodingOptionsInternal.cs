/*
 * Immutable encoding settings. The component count is derived once from the color space, for
 * example 3 for RGB or 4 for CMYK.
 */
namespace Dalledor.Imaging.Jpeg
{
    internal sealed class EncodingOptionsInternal
    {
        public EncodingOptionsInternal(ColorSpace colorSpace, JpegDataWriterDelegate dataWriter)
        {
            ColorSpace = colorSpace;
            DataWriter = dataWriter;
            // An unrecognised color space makes GetComponentsCount throw ArgumentException here.
            Components = colorSpace.GetComponentsCount();
        }

        public ColorSpace ColorSpace { get; }

        public int Components { get; }

        public JpegDataWriterDelegate DataWriter { get; }
    }
}
