/*
 * Native destination manager: a write window plus three callback slots held as raw function
 * pointers.
 */
using System;

namespace Dalledor.Imaging.Jpeg.Native;

internal struct jpeg_destination_mgr
{
    public unsafe byte* next_output_byte;
    public nuint free_in_buffer;
    public unsafe void* init_destination;
    public unsafe void* empty_output_buffer;
    public unsafe void* term_destination;
}
