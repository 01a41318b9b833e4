/*
 * Delegate shape for the compressor's destination set-up hook, given the compress struct.
 */
using Dalledor.Imaging.Jpeg.Native;

namespace Dalledor.Imaging.Jpeg;

internal unsafe delegate void
    InitializeDestinationCallback(jpeg_compress_struct* cinfo);
