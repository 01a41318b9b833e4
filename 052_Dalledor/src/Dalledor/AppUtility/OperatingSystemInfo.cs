/*
 * Produces a readable operating system name. On Windows NT it maps the version numbers and product
 * type reported by GetVersionEx to a marketing name, optionally adding the service pack text. On
 * other platforms, or when no mapping matches, it uses Environment.OSVersion.ToString().
 */
using System;
using System.Runtime.InteropServices;
using Native;

namespace Dalledor.AppUtility
{
	/// <summary>
	/// Get the operating system name.
	/// </summary>
	public static class OperatingSystemInfo
	{
		private static string GetOSNameDefault()
		{
			OperatingSystem operatingSystem = Environment.OSVersion;
			return operatingSystem.ToString();
		}

		public static string GetName(bool includeServicePackName = false)
		{
			if (Environment.OSVersion.Platform == PlatformID.Win32NT)
				return Windows.GetName(includeServicePackName);
			return GetOSNameDefault();
		}


		static class Windows
		{
			public static string GetName(bool includeServicePackName)
			{
				var osVersionInfo = new OSVERSIONINFOEX();
				// GetVersionEx needs the size field set to the structure size before the call; if
				// the call fails, the default name is used.
				osVersionInfo.dwOSVersionInfoSize = (uint)Marshal.SizeOf(typeof(OSVERSIONINFOEX));
				if (!Kernel32.GetVersionEx(ref osVersionInfo))
					return GetOSNameDefault();

				string retVal = GetName(ref osVersionInfo);
				if (includeServicePackName)
					retVal = AddServicePackName(retVal, ref osVersionInfo);

				return retVal;
			}

			private static string AddServicePackName(string name, ref OSVERSIONINFOEX version)
			{
				if (String.IsNullOrWhiteSpace(version.szCSDVersion))
					return name;

				// "Windows 7" with service pack text "Service Pack 1" becomes "Windows 7 (Service
				// Pack 1)"; empty or whitespace text leaves the name unchanged.
				return name + " (" + version.szCSDVersion.Trim() + ")";
			}

			private static string GetName(ref OSVERSIONINFOEX version)
			{
				uint majorVersion = version.dwMajorVersion;

				// Names are picked by major and minor version, then by whether the product type is
				// workstation; 6.1 gives "Windows 7" on a workstation and "Windows Server 2008 R2"
				// otherwise.
				switch (majorVersion)
				{
					case 10:
						switch (version.dwMinorVersion)
						{
							case 0:
								if (version.wProductType == ProductType.VER_NT_WORKSTATION)
									return "Windows 10";
								else if (version.wProductType != ProductType.VER_NT_WORKSTATION)
									return "Windows Server 2016";
								break;
						}
						break;

					case 6:
						switch (version.dwMinorVersion)
						{
							case 3:
								if (version.wProductType == ProductType.VER_NT_WORKSTATION)
									return "Windows 8.1";
								else if (version.wProductType != ProductType.VER_NT_WORKSTATION)
									return "Windows Server 2012 R2";
								break;

							case 2:
								if (version.wProductType == ProductType.VER_NT_WORKSTATION)
									return "Windows 8";
								else if (version.wProductType != ProductType.VER_NT_WORKSTATION)
									return "Windows Server 2012";
								break;

							case 1:
								if (version.wProductType == ProductType.VER_NT_WORKSTATION)
									return "Windows 7";
								else if (version.wProductType != ProductType.VER_NT_WORKSTATION)
									return "Windows Server 2008 R2";
								break;

							case 0:
								if (version.wProductType == ProductType.VER_NT_WORKSTATION)
									return "Windows Vista";
								else if (version.wProductType != ProductType.VER_NT_WORKSTATION)
									return "Windows Server 2008";
								break;
						}
						break;

					case 5:
						switch (version.dwMinorVersion)
						{
							case 2:
								// For 5.2 the SERVERR2 system metric is checked first, then the
								// Home Server suite flag.
								if (User32.GetSystemMetrics(SM.SERVERR2) != 0)
									return "Windows Server 2003 R2";
								else if ((version.wSuiteMask & SuiteMask.VER_SUITE_WH_SERVER) != 0)
									return "Windows Home Server";
								else if (User32.GetSystemMetrics(SM.SERVERR2) == 0)
									return "Windows Server 2003";
								else if (version.wProductType == ProductType.VER_NT_WORKSTATION &&
									Environment.Is64BitOperatingSystem)
									return "Windows XP Professional x64 Edition";
								break;

							case 1:
								if (version.wProductType == ProductType.VER_NT_WORKSTATION)
									return "Windows XP";
								break;

							case 0:
								if (version.wProductType == ProductType.VER_NT_WORKSTATION)
									return "Windows 2000";
								break;
						}
						break;
				}

				// Any version not matched above, such as a major version other than 5, 6 or 10,
				// falls back to the default description.
				return GetOSNameDefault();
			}
		}
	}
}
