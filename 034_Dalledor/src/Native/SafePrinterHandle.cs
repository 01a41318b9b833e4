/*
 * Opens a printer by name through Winspool in the constructor, throwing Win32Exception on failure,
 * and closes it with ClosePrinter when released; a handle of 0 or -1 counts as invalid.
 */
using System;
using System.ComponentModel;
using Microsoft.Win32.SafeHandles;

namespace Native
{
	internal sealed class SafePrinterHandle : SafeHandleZeroOrMinusOneIsInvalid
	{
		public SafePrinterHandle(string printerName)
			: base(true)
		{
			if (!Winspool.OpenPrinter(printerName, out this.handle, IntPtr.Zero))
				throw new Win32Exception();
		}

		protected override bool ReleaseHandle()
		{
			return Winspool.ClosePrinter(this.handle);
		}
	}
}
