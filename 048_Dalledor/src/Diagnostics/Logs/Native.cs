using System;
using System.Runtime.InteropServices;

namespace Dalledor.Diagnostics.Logs
{
	/// <summary>
	/// The Win32 calls, flags and structures of the log view and the notify window.
	/// </summary>
	internal static class Native
	{
		internal static class User32
		{
			const string Dll = "user32.dll";

			[DllImport(Dll)]
			public static extern bool ShowWindow(IntPtr hWnd, SW nCmdShow);

			[DllImport(Dll)]
			public static extern int ScrollWindowEx(IntPtr hWnd, int dx, int dy, ref RECT prcScroll, ref RECT prcClip,
				IntPtr hrgnUpdate, IntPtr prcUpdate, uint flags);
		}

		/// <summary>
		/// A rectangle in the layout of the Win32 RECT structure; Right and Bottom are exclusive.
		/// </summary>
		[StructLayout(LayoutKind.Sequential)]
		internal struct RECT
		{
			public int Left;
			public int Top;
			public int Right;
			public int Bottom;
		}

		/// <summary>
		/// The ShowWindow commands.
		/// </summary>
		internal enum SW : int
		{
			HIDE = 0,
			SHOWNOACTIVATE = 4,
		}

		/// <summary>
		/// The window messages that the notify window handles itself.
		/// </summary>
		internal enum WM : int
		{
			ACTIVATE = 0x0006,
			SETFOCUS = 0x0007,
			ACTIVATEAPP = 0x001C,
			MOUSEACTIVATE = 0x0021,
			NCHITTEST = 0x0084,
			NCLBUTTONDOWN = 0x00A1,
		}

		/// <summary>
		/// Answers to WM_MOUSEACTIVATE.
		/// </summary>
		internal enum MA : int
		{
			NOACTIVATE = 3,
		}

		/// <summary>
		/// Hit-test results of WM_NCHITTEST.
		/// </summary>
		internal enum HT : int
		{
			CLIENT = 1,
			CAPTION = 2,
		}

		/// <summary>
		/// Extended window styles.
		/// </summary>
		[Flags]
		internal enum WS_EX : int
		{
			NOACTIVATE = 0x08000000,
		}
	}
}
