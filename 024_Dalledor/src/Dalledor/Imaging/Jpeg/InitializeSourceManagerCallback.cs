/*
 * Delegate shape for the decompressor's source set-up hook; it returns nothing.
 */
using Dalledor.Imaging.Jpeg.Native;

namespace Dalledor.Imaging.Jpeg;

internal unsafe delegate void
    InitializeSourceManagerCallback(jpeg_decompress_struct* dinfo);
