/*
 * Delegate taking a compress struct and the ImageData source to be encoded.
 */
using Dalledor.Imaging.Jpeg.Native;

namespace Dalledor.Imaging.Jpeg;

internal unsafe delegate void JpegDataWriterDelegate(
    jpeg_compress_struct* cinfo,
    ImageData source);
