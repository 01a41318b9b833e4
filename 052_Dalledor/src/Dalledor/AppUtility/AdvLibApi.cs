using System.Runtime.InteropServices;

namespace Dalledor.AppUtility
{
	/// <summary>
	/// The watchdog library of the Advantech board (advlib: libadvlib.so beside this assembly here,
	/// advlib.dll on Windows). Each function returns false when the board refuses the request.
	/// </summary>
	internal static class AdvLibApi
	{
		private const string LibraryName = "advlib";

		[DllImport(LibraryName)]
		[return: MarshalAs(UnmanagedType.Bool)]
		public static extern bool AdvLibInit();

		[DllImport(LibraryName)]
		[return: MarshalAs(UnmanagedType.Bool)]
		public static extern bool AdvLibUnInit();

		[DllImport(LibraryName)]
		[return: MarshalAs(UnmanagedType.Bool)]
		public static extern bool AdvLibWDAvailable();

		[DllImport(LibraryName)]
		[return: MarshalAs(UnmanagedType.Bool)]
		public static extern bool AdvLibWDGetRange(out int minimum, out int maximum, out int stepping);

		[DllImport(LibraryName)]
		[return: MarshalAs(UnmanagedType.Bool)]
		public static extern bool AdvLibWDSetConfig(int firstTimeout, int timeout);

		[DllImport(LibraryName)]
		[return: MarshalAs(UnmanagedType.Bool)]
		public static extern bool AdvLibWDTrigger();

		[DllImport(LibraryName)]
		[return: MarshalAs(UnmanagedType.Bool)]
		public static extern bool AdvLibWDDisable();
	}
}
