// Stand-in for OperatingSystem.IsWindows(), which .NET 5+ has and .NET Framework 4.8 and mono lack
// (see shared/BUILD.md): true when the process runs on Windows NT.
namespace System
{
	static class OperatingSystemExtensions
	{
		extension(OperatingSystem)
		{
			public static bool IsWindows() => Environment.OSVersion.Platform == PlatformID.Win32NT;
		}
	}
}
