/*
 * Immutable record copy of a native pixel component's plane, step, offset, shift and depth, with
 * value equality. Both the by-value and by-pointer constructors copy the five ints, so the record
 * does not depend on the native memory afterwards.
 */
using FFmpeg;

namespace Dalledor.FFmpeg;

public sealed record ComponentDescriptor(int Plane, int Step, int Offset, int Shift, int Depth)
{
    internal ComponentDescriptor(AVComponentDescriptor descriptor)
        : this(descriptor.plane, descriptor.step, descriptor.offset, descriptor.shift, descriptor.depth)
    {
    }

    internal unsafe ComponentDescriptor(AVComponentDescriptor* descriptor)
        : this(descriptor->plane, descriptor->step, descriptor->offset, descriptor->shift, descriptor->depth)
    {
    }
}
