/*
 * Singly linked list of native byte blocks filled during JPEG compression. WriteTo copies each
 * block's used bytes, in order, into one destination. Free releases every block and entry but
 * keeps buffer_size.
 */
namespace Dalledor.Imaging.Jpeg.IO
{
    internal unsafe struct BufferChain
    {
        public BufferChainEntry* first;
        public BufferChainEntry* last;
        public int buffer_size;
        public int length;

        /// <summary>
        /// The destination must hold at least length bytes. Only each entry's written count is
        /// copied, not its full capacity.
        /// </summary>
        public void WriteTo(byte* pointer)
        {
            for (var entry = first; entry != null; entry = entry->next)
            {
                Library.CopyMemory((void*)entry->data, pointer, entry->written);
                pointer += entry->written;
            }
        }

        public void Free()
        {
            for (var entry = first; entry != null;)
            {
                var nextEntry = entry->next;
                Library.Free((void*)entry->data);
                Library.FreeStruct(entry);
                entry = nextEntry;
            }
            length = 0;
            first = null;
            last = null;
        }
    }
}
