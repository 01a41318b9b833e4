/*
 * Delegate shape for the decompressor's skip hook, given an int argument.
 */
using Dalledor.Imaging.Jpeg.Native;

namespace Dalledor.Imaging.Jpeg;

internal unsafe delegate void SkipInputDataCallback(
    jpeg_decompress_struct* dinfo,
    int x);
