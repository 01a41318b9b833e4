using System;
using System.Runtime.InteropServices;

namespace Native
{
	/// <summary>
	/// The kernel32 calls <see cref="NativeLibrary"/> and <see cref="ModuleHandle"/> use to load,
	/// look into and free a library on Windows.
	/// </summary>
	static partial class Kernel32
	{
		[DllImport("kernel32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
		public static extern ModuleHandle LoadLibrary(string lpFileName);

		[DllImport("kernel32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
		public static extern ModuleHandle LoadLibraryEx(string lpFileName, IntPtr hReservedNull, LoadLibraryFlags dwFlags);

		[DllImport("kernel32.dll", CharSet = CharSet.Ansi, SetLastError = true, ExactSpelling = true)]
		public static extern IntPtr GetProcAddress(ModuleHandle hModule, string lpProcName);

		[DllImport("kernel32.dll", SetLastError = true)]
		[return: MarshalAs(UnmanagedType.Bool)]
		public static extern bool FreeLibrary(IntPtr hModule);
	}

	static partial class User32
	{
		/// <summary>
		/// Locks the workstation's display, as Win+L does.
		/// </summary>
		[DllImport("user32.dll", SetLastError = true)]
		[return: MarshalAs(UnmanagedType.Bool)]
		public static extern bool LockWorkStation();
	}
}
