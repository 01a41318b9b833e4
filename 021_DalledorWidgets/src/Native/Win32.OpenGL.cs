using System;
using System.Runtime.InteropServices;

namespace Native
{
	// The Win32 entries the widgets' OpenGL overlay (Dalledor.Widgets.OpenGL.OverlayControl) and
	// render context call by name: the pixel format of the overlay's device context, buffer swaps and
	// validating the painted area. The classes are partial, as in 048_Dalledor/src/Native/Win32.cs.

	/// <summary>
	/// The Win32 PIXELFORMATDESCRIPTOR: the pixel format asked of and set on a device context.
	/// </summary>
	[StructLayout(LayoutKind.Sequential)]
	struct PIXELFORMATDESCRIPTOR
	{
		public const uint PFD_DOUBLEBUFFER = 0x00000001;
		public const uint PFD_DRAW_TO_WINDOW = 0x00000004;
		public const uint PFD_SUPPORT_OPENGL = 0x00000020;
		public const byte PFD_TYPE_RGBA = 0;
		public const byte PFD_MAIN_PLANE = 0;

		public ushort nSize;
		public ushort nVersion;
		public uint dwFlags;
		public byte iPixelType;
		public byte cColorBits;
		public byte cRedBits;
		public byte cRedShift;
		public byte cGreenBits;
		public byte cGreenShift;
		public byte cBlueBits;
		public byte cBlueShift;
		public byte cAlphaBits;
		public byte cAlphaShift;
		public byte cAccumBits;
		public byte cAccumRedBits;
		public byte cAccumGreenBits;
		public byte cAccumBlueBits;
		public byte cAccumAlphaBits;
		public byte cDepthBits;
		public byte cStencilBits;
		public byte cAuxBuffers;
		public byte iLayerType;
		public byte bReserved;
		public uint dwLayerMask;
		public uint dwVisibleMask;
		public uint dwDamageMask;

		/// <summary>
		/// The size of the structure in bytes, as DescribePixelFormat takes it.
		/// </summary>
		public uint Size => (uint)Marshal.SizeOf(typeof(PIXELFORMATDESCRIPTOR));

		/// <summary>
		/// A double-buffered 32-bit RGBA window format drawn by OpenGL, with no depth or stencil
		/// buffer, since widgets are drawn flat.
		/// </summary>
		public static PIXELFORMATDESCRIPTOR CreateOpenGL2DDefault()
		{
			var pfd = new PIXELFORMATDESCRIPTOR();
			pfd.nSize = (ushort)pfd.Size;
			pfd.nVersion = 1;
			pfd.dwFlags = PFD_DRAW_TO_WINDOW | PFD_SUPPORT_OPENGL | PFD_DOUBLEBUFFER;
			pfd.iPixelType = PFD_TYPE_RGBA;
			pfd.cColorBits = 32;
			pfd.cAlphaBits = 8;
			pfd.iLayerType = PFD_MAIN_PLANE;
			return pfd;
		}
	}

	static partial class Gdi32
	{
		[DllImport("gdi32.dll", SetLastError = true)]
		public static extern int ChoosePixelFormat(IntPtr hdc, ref PIXELFORMATDESCRIPTOR ppfd);

		[DllImport("gdi32.dll", SetLastError = true)]
		public static extern int DescribePixelFormat(IntPtr hdc, int iPixelFormat, uint nBytes, out PIXELFORMATDESCRIPTOR ppfd);

		[DllImport("gdi32.dll", SetLastError = true)]
		public static extern bool SetPixelFormat(IntPtr hdc, int format, ref PIXELFORMATDESCRIPTOR ppfd);

		[DllImport("gdi32.dll", SetLastError = true)]
		public static extern bool SwapBuffers(IntPtr hdc);
	}

	static partial class User32
	{
		[DllImport("user32.dll")]
		public static extern bool ValidateRect(IntPtr hWnd, IntPtr lpRect);
	}
}
