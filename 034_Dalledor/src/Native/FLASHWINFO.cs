using System;
using System.Runtime.InteropServices;

namespace Native
{
	/// <summary>
	/// FLASHWINFO. See FLASHWINFO in MSDN for more information.
	/// </summary>
	internal struct FLASHWINFO
	{
		/// <summary>
		/// Required; specifies the size of the structure. 
		/// </summary>
		public uint cbSize;

		/// <summary>
		/// Required. A handle to the window to be flashed.
		/// </summary>
		public IntPtr hwnd;

		/// <summary>
		/// Required: Specifies the flash status.
		/// </summary>
		public FLASHW dwFlags;

		/// <summary>
		/// Required; specifies the number of times to flash the window, or specify FLASHW_STOP (0) 
		/// to cancel any previous flashing request or FLASH_INFINITE (-1) to flash without stopping.
		/// </summary>
		public uint uCount;

		/// <summary>
		/// Optional; specifies the rate at which the caption is to be flashed, in milliseconds. 
		/// If zero, the function uses the default cursor blink rate.
		/// </summary>
		public uint dwTimeout;

		/// <summary>
		/// Creates a new <see cref="FLASHWINFO"/> structure.
		/// </summary>
		/// <param name="hwnd">Required. A handle to the window to be flashed.</param>
		/// <param name="flags">Required; specifies the flash status.</param>
		/// <param name="count">Required; specifies the number of times to flash the window, or specify 
		/// <see cref="FLASHW.STOP"/> (0) to cancel any previous flashing request or <see cref="FLASHW.INFINITE"/> (-1) 
		/// to flash without stopping.</param>
		/// <param name="timeout">Optional; specifies the rate at which the caption is to be flashed, in milliseconds. 
		/// If zero, the function uses the default cursor blink rate.</param>
		public FLASHWINFO(IntPtr hwnd, FLASHW flags, uint count, uint timeout)
		{
			// cbSize must equal the marshaled size of this struct. Taking it from Marshal.SizeOf
			// keeps it right on 32- and 64-bit, where the pointer-sized hwnd changes the size, and
			// after any field change.
			cbSize = (uint)Marshal.SizeOf(typeof(FLASHWINFO));
			this.hwnd = hwnd;
			dwFlags = flags;
			uCount = count;
			dwTimeout = timeout;
		}
	}
}
