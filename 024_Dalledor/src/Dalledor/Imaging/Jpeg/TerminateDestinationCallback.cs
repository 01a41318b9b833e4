/*
 * Delegate shape for the compressor's end-of-output hook, given the compress struct.
 */
using Dalledor.Imaging.Jpeg.Native;

namespace Dalledor.Imaging.Jpeg;

internal unsafe delegate void
    TerminateDestinationCallback(jpeg_compress_struct* cinfo);
