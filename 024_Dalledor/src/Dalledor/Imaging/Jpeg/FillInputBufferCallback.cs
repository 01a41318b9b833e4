/*
 * Delegate shape for the decompressor's refill hook; its byte result is TRUE or FALSE.
 */
using Dalledor.Imaging.Jpeg.Native;

namespace Dalledor.Imaging.Jpeg;

internal unsafe delegate byte
    FillInputBufferCallback(jpeg_decompress_struct* dinfo);
