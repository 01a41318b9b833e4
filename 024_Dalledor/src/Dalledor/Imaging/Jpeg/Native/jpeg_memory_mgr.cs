/*
 * Native memory manager table: eleven allocator and virtual-array entry points held as untyped
 * pointers, followed by two int limits, in the exact order of the native header.
 */
namespace Dalledor.Imaging.Jpeg.Native;

internal struct jpeg_memory_mgr
{
    public unsafe void* alloc_small;
    public unsafe void* alloc_large;
    public unsafe void* alloc_sarray;
    public unsafe void* alloc_barray;
    public unsafe void* request_virt_sarray;
    public unsafe void* request_virt_barray;
    public unsafe void* realize_virt_arrays;
    public unsafe void* access_virt_sarray;
    public unsafe void* access_virt_barray;
    public unsafe void* free_pool;
    public unsafe void* self_destruct;
    public int max_memory_to_use;
    public int max_alloc_chunk;
}
