/*
 * SafeHandle for a loaded module; a zero handle counts as invalid, and release calls FreeLibrary
 * unless Preserve is set, which leaves the module loaded and reports success.
 */
using System;
using System.Runtime.InteropServices;
using Microsoft.Win32.SafeHandles;

namespace Native
{
	sealed class ModuleHandle : SafeHandle
	{
		public ModuleHandle()
			: base(IntPtr.Zero, true)
		{ }

		public ModuleHandle(IntPtr handle)
			: this()
		{
			SetHandle(handle);
		}

		public bool Preserve { get; set; }

		public override bool IsInvalid
		{
			get { return this.handle == IntPtr.Zero; }
		}

		protected override bool ReleaseHandle()
		{
			return Preserve || Kernel32.FreeLibrary(handle);
		}
	}
}
