/*
 * Describes one node in a singly linked chain of native byte buffers, holding a data pointer, a
 * length, a written count and a pointer to the next node.
 */
namespace Dalledor.Imaging.Png;

internal unsafe partial struct BufferChainEntry
{
  public unsafe byte* data;
  public int length;
  public int written;
  public BufferChainEntry* next;
}
