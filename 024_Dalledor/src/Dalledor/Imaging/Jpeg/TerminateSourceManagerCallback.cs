/*
 * Delegate shape for the decompressor's end-of-input hook; it returns nothing.
 */
using Dalledor.Imaging.Jpeg.Native;

namespace Dalledor.Imaging.Jpeg;

internal unsafe delegate void
    TerminateSourceManagerCallback(jpeg_decompress_struct* dinfo);
