/*
 * Describes a window-flashing request for native code.
 */
using System;
using System.Runtime.InteropServices;

namespace Native
{
    internal struct FLASHWINFO
    {
        public uint cbSize;
        public IntPtr hwnd;
        public FLASHW dwFlags;
        public uint uCount;
        public uint dwTimeout;

        public FLASHWINFO(IntPtr hwnd, FLASHW flags, uint count, uint timeout)
        {
            // The structure's marshalled byte size is computed here, so callers never set cbSize
            // themselves.
            cbSize = (uint)Marshal.SizeOf(typeof(FLASHWINFO));
            this.hwnd = hwnd;
            dwFlags = flags;
            uCount = count;
            dwTimeout = timeout;
        }
    }
}
