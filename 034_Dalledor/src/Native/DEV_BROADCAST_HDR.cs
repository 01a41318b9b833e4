/*
 * Common header of a Win32 device-change broadcast, whose device type tells which larger structure
 * the message carries.
 */
using System.Runtime.InteropServices;
using System.Security;
using Microsoft.Win32.SafeHandles;
namespace Native
{
    [StructLayout(LayoutKind.Sequential)]
    struct DEV_BROADCAST_HDR
    {
        public uint            dbch_Size;
        public DBCH_DEVICETYPE dbch_DeviceType;
        public uint            dbch_Reserved;
    }

}
