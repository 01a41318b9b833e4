using System.Runtime.InteropServices;

namespace Native
{
	// The Win32 entries OperatingSystemInfo (052_Dalledor) calls to name the Windows version. The
	// classes are partial, as in 048_Dalledor/src/Native/Win32.cs, so other parts add their own.

	/// <summary>
	/// The Win32 OSVERSIONINFOEX structure, as GetVersionEx fills it.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
	struct OSVERSIONINFOEX
	{
		public uint dwOSVersionInfoSize;
		public uint dwMajorVersion;
		public uint dwMinorVersion;
		public uint dwBuildNumber;
		public uint dwPlatformId;
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128)]
		public string szCSDVersion;
		public ushort wServicePackMajor;
		public ushort wServicePackMinor;
		public SuiteMask wSuiteMask;
		public ProductType wProductType;
		public byte wReserved;
	}

	/// <summary>
	/// The product type of OSVERSIONINFOEX.
	/// </summary>
	enum ProductType : byte
	{
		VER_NT_WORKSTATION = 1,
		VER_NT_DOMAIN_CONTROLLER = 2,
		VER_NT_SERVER = 3,
	}

	/// <summary>
	/// System metrics read by GetSystemMetrics.
	/// </summary>
	enum SM
	{
		SERVERR2 = 89,
	}

	static partial class Kernel32
	{
		[DllImport("kernel32.dll", CharSet = CharSet.Unicode, EntryPoint = "GetVersionExW")]
		[return: MarshalAs(UnmanagedType.Bool)]
		public static extern bool GetVersionEx(ref OSVERSIONINFOEX osVersionInfo);
	}

	static partial class User32
	{
		[DllImport("user32.dll")]
		public static extern int GetSystemMetrics(SM index);
	}
}
