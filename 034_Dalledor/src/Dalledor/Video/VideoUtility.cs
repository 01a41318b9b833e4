/*
 * Turns window redrawing on or off by sending WM_SETREDRAW, with wParam 1 to enable or 0 to
 * disable.
 */
using System;

namespace Dalledor.Video
{
    static class VideoUtility
    {
        public static void EnableWindowRedraw(IntPtr hWnd, bool enable)
        {
            Native.User32.SendMessage(hWnd, Native.WM.SETREDRAW, enable ? new IntPtr(1) : IntPtr.Zero, IntPtr.Zero);
        }
    }
}
