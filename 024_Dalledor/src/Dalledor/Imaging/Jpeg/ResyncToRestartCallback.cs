/*
 * Delegate shape for the decompressor's resync hook; it returns a byte boolean.
 */
using Dalledor.Imaging.Jpeg.Native;

namespace Dalledor.Imaging.Jpeg;

internal unsafe delegate byte
    ResyncToRestartCallback(jpeg_decompress_struct* dinfo, int x);
