/*
 * Owns a module handle and treats zero as invalid. On release it calls FreeLibrary, unless
 * Preserve is set, in which case it reports success and keeps the module loaded.
 */
using System;
using System.Runtime.InteropServices;

namespace Native
{
	internal sealed class ModuleHandle : SafeHandle
	{
		public ModuleHandle()
			: base(IntPtr.Zero, true)
		{
		}

		public ModuleHandle(IntPtr handle)
			: this()
		{
			this.SetHandle(handle);
		}

		public bool Preserve { get; set; }

		public override bool IsInvalid
		{
			get { return handle == IntPtr.Zero; }
		}

		protected override bool ReleaseHandle()
		{
			return Preserve || Kernel32.FreeLibrary(handle);
		}
	}
}
