/*
 * Leading fields shared by the compress and decompress structs, in the same order, so either can
 * be read through this layout.
 */
namespace Dalledor.Imaging.Jpeg.Native;

internal struct jpeg_common_struct
{
    public unsafe jpeg_error_mgr* err;
    public unsafe jpeg_memory_mgr* mem;
    public unsafe jpeg_progress_mgr* progress;
    public unsafe void* client_data;
    public int is_decompressor;
    public int global_state;
}
