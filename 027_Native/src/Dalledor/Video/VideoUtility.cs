/*
 * Turns window repainting off or on by sending WM_SETREDRAW with 0 or 1.
 */
using System;
using Dalledor.Native;

namespace Dalledor.Video
{
	internal static class VideoUtility
	{
		public static void EnableWindowRedraw(IntPtr hWnd, bool enable )
		{
			User32.SendMessage(hWnd, WM.SETREDRAW, enable ? (IntPtr)1 : (IntPtr)0, IntPtr.Zero);
		}
	}
}
