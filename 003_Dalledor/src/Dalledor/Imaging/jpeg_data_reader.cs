/*
 * Unsafe callback shape taking a native JPEG decompress state pointer and a destination ImageData.
 */
using Dalledor.Imaging.Jpeg.Native;

namespace Dalledor.Imaging
{
    internal unsafe delegate void jpeg_data_reader(jpeg_decompress_struct* dinfo, ImageData destination);
}
