/*
 * Explicit layout puts all four fields at offset 0, so they overlap like a union, and only the
 * field written last holds a meaningful value.
 */
using System.Runtime.InteropServices;

namespace Dalledor.OpenVINO.Native;

[StructLayout(LayoutKind.Explicit)]
internal struct ie_param
{
    [FieldOffset(0)]
    public unsafe sbyte* @params;

    [FieldOffset(0)]
    public uint number;

    [FieldOffset(0)]
    public unsafe fixed uint range_for_async_infer_request[3];

    [FieldOffset(0)]
    public unsafe fixed uint range_for_streams[2];
}
