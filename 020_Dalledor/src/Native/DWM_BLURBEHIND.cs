/*
 * Blur-behind settings passed to DWM, where dwFlags marks which of the other three fields apply.
 */
using System;
using System.Runtime.InteropServices;

namespace Native
{
  [StructLayout(LayoutKind.Sequential, Pack = 1)]
  internal struct DWM_BLURBEHIND
  {
    public DWM_BB dwFlags;
    /// <summary>
    /// UnmanagedType.Bool marshals this field as a four-byte Win32 BOOL instead of one byte.
    /// </summary>
    [MarshalAs(UnmanagedType.Bool)]
    public bool fEnable;
    public IntPtr hRgnBlur;
    [MarshalAs(UnmanagedType.Bool)]
    public bool fTransitionOnMaximized;
  }
}
