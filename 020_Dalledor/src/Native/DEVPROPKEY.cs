/*
 * A device property key made of a format GUID plus a numeric property id, in sequential layout.
 */
using System;
using System.Runtime.InteropServices;

namespace Native
{
  [StructLayout(LayoutKind.Sequential)]
  internal struct DEVPROPKEY
  {
    public Guid fmtid;

    public uint pid;
  }
}
