using FFmpeg;

namespace Dalledor.FFmpeg;

/// <summary>
/// Native memory from FFmpeg's allocator (av_malloc/av_free), so that FFmpeg may free or
/// reallocate what the wrapper hands it (extra data, option strings, IO buffers).
/// </summary>
internal static unsafe class Memory
{
    public static void* Allocate(nuint size)
    {
        void* result = lib.avutil.av_malloc(size);
        if (result == null)
            throw new System.OutOfMemoryException();

        return result;
    }

    public static void Free(void* pointer) => lib.avutil.av_free(pointer);
}
