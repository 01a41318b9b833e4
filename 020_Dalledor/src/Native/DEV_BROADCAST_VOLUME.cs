/*
 * Volume broadcast layout: the three header fields repeated, followed by a drive bitmask and
 * flags.
 */
using System.Runtime.InteropServices;

namespace Native
{
  [StructLayout(LayoutKind.Sequential)]
  internal struct DEV_BROADCAST_VOLUME
  {
    public uint dbch_Size;
    public DBCH_DEVICETYPE dbch_Devicetype;
    public uint dbch_Reserved;
    /// <summary>
    /// Each set bit stands for one drive letter starting at A, so 0x4 on its own means drive C.
    /// </summary>
    public uint dbch_Unitmask;
    public DBCV_FLAGS dbch_Flags;
  }
}
