/*
 * Printer handle opened by name in the constructor, which throws Win32Exception on failure;
 * ClosePrinter runs when the handle is released.
 */
using System;
using System.ComponentModel;
using Microsoft.Win32.SafeHandles;

namespace Native
{
	sealed class SafePrinterHandle : SafeHandleZeroOrMinusOneIsInvalid
	{
		public SafePrinterHandle(string printerName)
			: base(true)
		{
			if (!Winspool.OpenPrinter(printerName, out handle, IntPtr.Zero))
				throw new Win32Exception();
		}

		protected override bool ReleaseHandle()
		{
			return Winspool.ClosePrinter(handle);
		}
	}
}
