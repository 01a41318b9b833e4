/*
 * Unsafe callback shape taking a native PNG state pointer, an int pass count and a destination
 * ImageData.
 */
using png_struct_def = Dalledor.Imaging.Png.Native.png_struct;

namespace Dalledor.Imaging
{
    internal unsafe delegate void png_data_reader(png_struct_def* dinfo, int passes, ImageData destination);
}
