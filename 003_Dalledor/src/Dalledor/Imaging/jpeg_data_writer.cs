/*
 * Unsafe callback shape taking a native JPEG compress state pointer and a source ImageData.
 */
using Dalledor.Imaging.Jpeg.Native;

namespace Dalledor.Imaging
{
    internal unsafe delegate void jpeg_data_writer(jpeg_compress_struct* cinfo, ImageData source);
}
