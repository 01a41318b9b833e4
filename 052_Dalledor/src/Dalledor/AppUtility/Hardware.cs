/*
 * Reports the processor name and installed memory as display strings, using WMI queries on Windows
 * and /proc files on Unix. Both public properties swallow any failure and return "<unable to
 * identify>", which is also what platforms not listed in the switch get. The raw values from
 * either source pass through the shared name and capacity formatters.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Management;
using System.Net;
using System.Text;

namespace Dalledor.AppUtility
{
	/// <summary>
	/// Hardware info.
	/// </summary>
	public static class Hardware
	{
		private static string SanitizeProcessorName(string rawName)
		{
			var builder = new StringBuilder(rawName.Length, rawName.Length);

			// Starting as true drops leading whitespace, and each run of whitespace keeps only its
			// first character; "  Intel   Core  " becomes "Intel Core" once the trailing space is
			// removed below.
			bool previousCharWasSpace = true;
			// Remove redundant whitespaces.
			foreach (char c in rawName)
			{
				if (char.IsWhiteSpace(c))
				{
					if (previousCharWasSpace)
						continue;
					previousCharWasSpace = true;
				}
				else
				{
					previousCharWasSpace = false;
				}
				builder.Append(c);
			}

			if (builder.Length > 0 && previousCharWasSpace)
				builder.Remove(builder.Length - 1, 1);

			return builder.ToString();
		}

		private static string MemoryCapacityToString(ulong capacity)
		{
			// A whole multiple of 1 GiB is reported in gigabytes; anything else is reported in
			// whole megabytes after integer division. For example, 8589934592 bytes is 8 gigabytes
			// and 1610612736 bytes is 1536 megabytes.
			if (capacity >= 1024 * 1024 * 1024 && capacity % (1024 * 1024 * 1024) == 0)
				return string.Format(CultureInfo.InvariantCulture, "{0:.} Gb", capacity / (1024 * 1024 * 1024));
			return string.Format(CultureInfo.InvariantCulture, "{0:.} Mb", capacity / (1024 * 1024));
		}

		/// <summary>
		/// Gets the system processor.
		/// </summary>
		public static string Processor
		{
			get
			{
				try
				{
					switch (Environment.OSVersion.Platform)
					{
						case PlatformID.Win32NT:
							return GetProcessorNameWMI();

						case PlatformID.Unix:
							return GetProcessorNameProcfs();

						case PlatformID.MacOSX:
							return "<unknown>";
					}
				}
				catch
				{
					// IGNORE.
				}

				return "<unable to identify>";
			}
		}

		/// <summary>
		/// Get the available memory.
		/// </summary>
		public static string Memory
		{
			get
			{
				try
				{
					switch (Environment.OSVersion.Platform)
					{
						case PlatformID.Win32NT:
							return GetMemoryWMI();

						case PlatformID.Unix:
							return GetMemoryProcfs();

						case PlatformID.MacOSX:
							return "<unknown>";
					}
				}
				catch
				{
					// IGNORE.
				}

				return "<unable to identify>";
			}
		}

		// POSIX-specific methods.
		private static string GetValueFromFile(string fileName, string field)
		{
			using (var fs = new FileStream(fileName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
			using (var sr = new StreamReader(fs))
			{
				string line;
				int separator;
				for (; ; )
				{
					line = sr.ReadLine();
					if (line == null)
						return null;
					// Takes the first line that starts with the field name and contains a colon;
					// the value is the trimmed text after the first colon, and null is returned if
					// the file ends first.
					if (line.StartsWith(field) && (separator = line.IndexOf(':')) >= 0)
						break;
				}
				return line.Substring(separator + 1).Trim();
			}
		}

		private static string GetProcessorNameProcfs()
		{
			string value = GetValueFromFile("/proc/cpuinfo", "model name");
			if (value != null)
				value = SanitizeProcessorName(value);
			return value ?? "<unknown>";
		}

		private static string GetMemoryProcfs()
		{
			string value = GetValueFromFile("/proc/meminfo", "MemTotal");
			if (value != null)
			{
				// "2096944 kB" gives 2096944 * 1024 = 2147270656 bytes, which is not a whole GiB,
				// so it is reported as 2047 megabytes; a value with no space or a non-numeric
				// count falls through to the failure text.
				int unitSeparator = value.IndexOf(' ');
				// Format example: "2096944 kB" (kB can be actually other unit. Let's assume always kB on purpose.)
				if (unitSeparator > 0 && ulong.TryParse(value.Substring(0, unitSeparator), NumberStyles.Integer, CultureInfo.InvariantCulture, out ulong kb))
					return MemoryCapacityToString(kb * 1024);
			}

			return "<unable to identify>";
		}

		private static ManagementScope GetLocalManagementScope()
		{
			var ip = IPAddress.Loopback;
			var ms = new ManagementScope($"\\\\{ip}\\root\\cimv2");
			ms.Connect();

			return ms;
		}

		// Windows-specific methods.
		private static string GetProcessorNameWMI()
		{
			var ms = GetLocalManagementScope();

			var query = new ObjectQuery("SELECT Name FROM Win32_Processor");
			var options = new EnumerationOptions { ReturnImmediately = true, Rewindable = false };

			using (var results = new ManagementObjectSearcher(ms, query, options))
			{
				foreach (var o in results.Get())
					return SanitizeProcessorName(o["Name"].ToString());
			}

			return "<none>";
		}

		private static string GetMemoryWMI()
		{
			var ms = GetLocalManagementScope();

			var capacity = 0UL;
			var query = new ObjectQuery("SELECT Capacity FROM Win32_PhysicalMemory");
			var options = new EnumerationOptions { ReturnImmediately = false, Rewindable = false };

			using (var results = new ManagementObjectSearcher(ms, query, options))
			{
				// The capacities of all memory modules are summed in bytes; with no modules the
				// total stays 0.
				capacity = results.Get().Cast<ManagementObject>()
					.Select(o => Convert.ToUInt64(o["Capacity"]))
					.Aggregate(capacity, (current, tcap) => current + tcap);
			}

			return MemoryCapacityToString(capacity);
		}
	}
}
