using System;
using System.Runtime.InteropServices;

namespace Native
{
	// The Win32 entries the widget tree calls by name: Dalledor.Widgets.Widget when it scrolls a
	// child's pixels in place, ScrollBarWidget when it sizes its thumb. The classes are partial, as
	// in 048_Dalledor/src/Native/Win32.cs.

	/// <summary>
	/// The flags of ScrollWindowEx.
	/// </summary>
	[Flags]
	enum ScrollWindowFlags : uint
	{
		None = 0,
		SW_SCROLLCHILDREN = 0x0001,
		SW_INVALIDATE = 0x0002,
		SW_ERASE = 0x0004,
		SW_SMOOTHSCROLL = 0x0010,
	}

	static partial class User32
	{
		[DllImport("user32.dll")]
		public static extern int ScrollWindowEx(IntPtr hWnd, int dx, int dy, ref RECT prcScroll, ref RECT prcClip,
			IntPtr hrgnUpdate, IntPtr prcUpdate, ScrollWindowFlags flags);
	}

	static partial class Kernel32
	{
		[DllImport("kernel32.dll")]
		public static extern int MulDiv(int nNumber, int nNumerator, int nDenominator);
	}
}
