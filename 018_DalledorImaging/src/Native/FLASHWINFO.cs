/*
 * Argument block for FlashWindowEx, holding the window, flash flags, flash count and interval; the
 * constructor sets cbSize to the marshalled struct size, which the native call requires.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;

namespace Native
{
	struct FLASHWINFO
	{
		public UInt32 cbSize;
		public IntPtr hwnd;
		public FLASHW dwFlags;
		public UInt32 uCount;
		public UInt32 dwTimeout;

		/// <summary>
		/// Initializes a new instance of FLASHWINFO structure.
		/// </summary>
		public FLASHWINFO(IntPtr hwnd, FLASHW flags, uint count, uint timeout)
		{
			cbSize = (uint)Marshal.SizeOf(typeof(FLASHWINFO));
			this.hwnd = hwnd;
			dwFlags = flags;
			uCount = count;
			dwTimeout = timeout;
		}
	}

}
