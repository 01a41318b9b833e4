/*
 * Pairs a raw byte pointer with a count of bytes remaining; as a ref struct, it can only live on
 * the stack.
 */
using System.Runtime.InteropServices;

namespace Dalledor.Imaging.Png;

[StructLayout(LayoutKind.Sequential)]
internal unsafe ref struct StackInputDescriptor
{
    public byte* ptr;
    public long remaining;
}
