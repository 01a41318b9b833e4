/*
 * Immutable pair of the native output color space and the reader delegate, handed to
 * JpegImage.Decode by the decoder color converter.
 */
using Dalledor.Imaging.Jpeg.Native;

namespace Dalledor.Imaging.Jpeg
{
    internal sealed class DecodingOptionsInternal
    {
        public DecodingOptionsInternal(J_COLOR_SPACE colorSpace, JpegDataReaderDelegate read)
        {
            ColorSpace = colorSpace;
            Read = read;
        }

        public J_COLOR_SPACE ColorSpace { get; }

        public JpegDataReaderDelegate Read { get; }
    }
}
