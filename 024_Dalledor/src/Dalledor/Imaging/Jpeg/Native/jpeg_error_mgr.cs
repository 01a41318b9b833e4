/*
 * Native error manager: five callback slots held as raw pointers, followed by message and warning
 * state. The nested struct reproduces a C union of an int array and a string buffer.
 */
using System.Runtime.InteropServices;
using static Dalledor.Imaging.Jpeg.Native.Constants;

namespace Dalledor.Imaging.Jpeg.Native;

internal struct jpeg_error_mgr
{
    public unsafe void* error_exit;
    public unsafe void* emit_message;
    public unsafe void* output_message;
    public unsafe void* format_message;
    public unsafe void* reset_error_mgr;

    public int msg_code;

    /// <summary>
    /// Explicit layout puts both fields at offset 0, so the struct takes the size of its larger
    /// member: 80 bytes for the string against 8 * 4 = 32 for the ints.
    /// </summary>
    [StructLayout(LayoutKind.Explicit)]
    public unsafe struct msg_param_struct
    {
        [FieldOffset(0)]
        public fixed int i[8];

        [FieldOffset(0)]
        public fixed sbyte s[JMSG_STR_PARM_MAX];
    }

    public msg_param_struct msg_parm;

    public int trace_level;
    public int num_warnings;

    public unsafe sbyte** jpeg_message_table;
    public int last_jpeg_message;

    public unsafe sbyte** addon_message_table;
    public int first_addon_message;
    public int last_addon_message;
}
