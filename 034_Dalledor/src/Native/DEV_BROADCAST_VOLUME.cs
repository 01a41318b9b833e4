/*
 * Volume device-change broadcast: the header fields, then a drive-letter bit mask where bit 0 is
 * A, then flags for media or network.
 */
using System.Runtime.InteropServices;
using System.Security;
using Microsoft.Win32.SafeHandles;
namespace Native
{
    [StructLayout(LayoutKind.Sequential)]
    struct DEV_BROADCAST_VOLUME
    {
        public uint            dbch_Size;
        public DBCH_DEVICETYPE dbch_Devicetype;
        public uint            dbch_Reserved;
        public uint            dbch_Unitmask;
        public DBCV_FLAGS      dbch_Flags;
    }

}
