/*
 * Blur-behind settings for DwmEnableBlurBehindWindow. dwFlags marks which fields apply, the bools
 * marshal as 4-byte Win32 BOOLs, and the layout uses 1-byte packing.
 */
using System;
using System.Runtime.InteropServices;
using System.Security;
using System.Windows;
using Microsoft.Win32.SafeHandles;
namespace Native
{
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    struct DWM_BLURBEHIND
    {
        public DWM_BB    dwFlags;
        [MarshalAs(UnmanagedType.Bool)] public bool fEnable;
        public IntPtr hRgnBlur;              
        [MarshalAs(UnmanagedType.Bool)] public bool fTransitionOnMaximized;              
    }
}
