/*
 * Delegate taking a decompress struct and the ImageData destination for decoded data.
 */
using Dalledor.Imaging.Jpeg.Native;

namespace Dalledor.Imaging.Jpeg;

internal unsafe delegate void JpegDataReaderDelegate(
    jpeg_decompress_struct* cinfo,
    ImageData destination);
