/*
 * Native source manager: a read window (next_input_byte, bytes_in_buffer) plus five callback
 * slots; nuint matches the width of native size_t.
 */
using System;

namespace Dalledor.Imaging.Jpeg.Native;

internal struct jpeg_source_mgr
{
    public unsafe byte* next_input_byte;
    public nuint bytes_in_buffer;
    public unsafe void* init_source;
    public unsafe void* fill_input_buffer;
    public unsafe void* skip_input_data;
    public unsafe void* resync_to_restart;
    public unsafe void* term_source;
}
