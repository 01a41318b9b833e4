using System;
using System.Runtime.InteropServices;

namespace Native
{
	// The Win32 entries the video grid (Dalledor.Video.Controls.VideoGrid) calls by name: its
	// border pens and turning redraw off while slots are swapped. The classes are partial, as in
	// 048_Dalledor/src/Native/Win32.cs.

	/// <summary>
	/// The pen styles of CreatePen.
	/// </summary>
	enum PenStyle : int
	{
		PS_SOLID = 0,
		PS_DASH = 1,
		PS_DOT = 2,
		PS_NULL = 5,
	}

	static partial class Gdi32
	{
		[DllImport("gdi32.dll")]
		public static extern IntPtr CreatePen(PenStyle iStyle, int cWidth, uint color);
	}

	static partial class User32
	{
		[DllImport("user32.dll")]
		public static extern IntPtr SendMessage(IntPtr hWnd, WM msg, IntPtr wParam, IntPtr lParam);
	}
}
