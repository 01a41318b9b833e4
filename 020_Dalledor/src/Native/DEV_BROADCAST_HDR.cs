/*
 * Common header of device broadcast messages; dbch_DeviceType tells which larger struct the header
 * begins.
 */
using System.Runtime.InteropServices;

namespace Native
{
  [StructLayout(LayoutKind.Sequential)]
  internal struct DEV_BROADCAST_HDR
  {
    public uint dbch_Size;
    public DBCH_DEVICETYPE dbch_DeviceType;
    public uint dbch_Reserved;
  }
}
