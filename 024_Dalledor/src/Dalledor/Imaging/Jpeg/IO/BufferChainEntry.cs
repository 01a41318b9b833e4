/*
 * Node of a singly linked chain of unmanaged byte blocks, linked onward through next.
 */
namespace Dalledor.Imaging.Jpeg.IO;

internal struct BufferChainEntry
{
    public unsafe byte* data;
    public int length;
    public int written;
    public unsafe BufferChainEntry* next;
}
