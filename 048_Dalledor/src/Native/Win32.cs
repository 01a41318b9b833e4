using System;
using System.Runtime.InteropServices;

namespace Native
{
	// The Win32 entry points, messages and structures that the framework's GDI and touch code
	// calls by name. The classes are partial so that other parts can add the entries they use.

	/// <summary>
	/// A point in the layout of the Win32 POINT structure.
	/// </summary>
	[StructLayout(LayoutKind.Sequential)]
	struct POINT
	{
		public int X;
		public int Y;

		public POINT(int x, int y)
		{
			X = x;
			Y = y;
		}
	}

	/// <summary>
	/// The stock objects that GetStockObject returns.
	/// </summary>
	enum StockObject : int
	{
		WHITE_BRUSH = 0,
		LTGRAY_BRUSH = 1,
		GRAY_BRUSH = 2,
		DKGRAY_BRUSH = 3,
		BLACK_BRUSH = 4,
		NULL_BRUSH = 5,
		WHITE_PEN = 6,
		BLACK_PEN = 7,
		NULL_PEN = 8,
	}

	/// <summary>
	/// The pointer flags carried in the high word of wParam of the WM_POINTER* messages.
	/// </summary>
	[Flags]
	enum POINTER_MESSAGE_FLAG : int
	{
		NEW = 0x00000001,
		INRANGE = 0x00000002,
		INCONTACT = 0x00000004,
		FIRSTBUTTON = 0x00000010,
		SECONDBUTTON = 0x00000020,
		THIRDBUTTON = 0x00000040,
		FOURTHBUTTON = 0x00000080,
		FIFTHBUTTON = 0x00000100,
		PRIMARY = 0x00002000,
		CONFIDENCE = 0x00004000,
		CANCELED = 0x00008000,
	}

	/// <summary>
	/// Window messages.
	/// </summary>
	enum WM : int
	{
		DESTROY = 0x0002,
		SIZE = 0x0005,
		SETREDRAW = 0x000B,
		PAINT = 0x000F,
		ERASEBKGND = 0x0014,
		NCHITTEST = 0x0084,
		TABLET_QUERYSYSTEMGESTURESTATUS = 0x02CC,
		POINTERUPDATE = 0x0245,
		POINTERDOWN = 0x0246,
		POINTERUP = 0x0247,
		POINTERENTER = 0x0249,
		POINTERLEAVE = 0x024A,
	}

	static partial class User32
	{
		[DllImport("user32.dll")]
		public static extern int MapWindowPoints(IntPtr hWndFrom, IntPtr hWndTo, ref POINT lpPoints, int cPoints);

	}

	static partial class Gdi32
	{
		[DllImport("gdi32.dll")]
		public static extern IntPtr SelectObject(IntPtr hdc, IntPtr h);

		[DllImport("gdi32.dll")]
		public static extern IntPtr GetStockObject(StockObject i);

		[DllImport("gdi32.dll")]
		public static extern IntPtr CreateSolidBrush(uint color);

		public const int PS_SOLID = 0;

		[DllImport("gdi32.dll")]
		public static extern IntPtr CreatePen(int iStyle, int cWidth, uint color);

		[DllImport("gdi32.dll")]
		public static extern bool MoveToEx(IntPtr hdc, int x, int y, IntPtr lppt);

		[DllImport("gdi32.dll")]
		public static extern bool LineTo(IntPtr hdc, int x, int y);

		[DllImport("gdi32.dll")]
		public static extern bool DeleteObject(IntPtr ho);

		[DllImport("gdi32.dll")]
		public static extern bool Rectangle(IntPtr hdc, int left, int top, int right, int bottom);

		[DllImport("gdi32.dll")]
		public static extern bool BeginPath(IntPtr hdc);

		[DllImport("gdi32.dll")]
		public static extern bool EndPath(IntPtr hdc);

		[DllImport("gdi32.dll")]
		public static extern bool FillPath(IntPtr hdc);

		[DllImport("gdi32.dll")]
		public static extern unsafe bool Polyline(IntPtr hdc, POINT* apt, int cpt);
	}
}
