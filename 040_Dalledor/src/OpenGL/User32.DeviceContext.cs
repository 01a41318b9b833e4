using System;
using System.Runtime.InteropServices;

namespace Native
{
	/// <summary>
	/// The user32 calls that get and release a window's device context (see
	/// <see cref="Dalledor.OpenGL.DeviceContext"/>).
	/// </summary>
	static partial class User32
	{
		/// <summary>Gets the device context of the client area of <paramref name="hWnd"/>.</summary>
		[DllImport("user32.dll")]
		public static extern IntPtr GetDC(IntPtr hWnd);

		/// <summary>Releases a device context got with <see cref="GetDC"/>; returns 1 when released.</summary>
		[DllImport("user32.dll")]
		public static extern int ReleaseDC(IntPtr hWnd, IntPtr hDC);
	}
}
