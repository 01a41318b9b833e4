/*
 * Delegate shape for the compressor's full-buffer hook, returning a byte boolean.
 */
using Dalledor.Imaging.Jpeg.Native;

namespace Dalledor.Imaging.Jpeg;

internal unsafe delegate byte
    EmptyOutputBufferCallback(jpeg_compress_struct* cinfo);
