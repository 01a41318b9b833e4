/*
 * Resolves the running executable's directory and full path and caches each in a static field. The
 * fields are filled without locking, so concurrent first reads may compute a value more than once.
 */
using System;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;

namespace Dalledor.Diagnostics.Utility;

/// <summary>
/// Обертка путей к приложениям.
/// </summary>
internal static class PathHelper
{
	private static string? _startupPath;
	private static string? _executablePath;

	public static string StartupPath
	{
		get
		{
			if (_startupPath == null)
			{
				// On Windows the directory comes from the native module path. Elsewhere it comes
				// from the entry assembly's location, or from the domain base directory when there
				// is no entry assembly.
				var path = new StringBuilder(256);
				// Off Windows (mono) there is no kernel32: the entry assembly stands for the executable.
				if (Environment.OSVersion.Platform == PlatformID.Win32NT)
					Native.Kernel32.GetModuleFileName(NullHandleRef, path, path.Capacity);
				else
					path.Append(Assembly.GetEntryAssembly()?.Location ?? AppDomain.CurrentDomain.BaseDirectory);

				// GetDirectoryName returns null for a root path, which becomes an empty string.
				_startupPath = Path.GetDirectoryName(path.ToString()) ?? "";
			}

			return _startupPath;
		}
	}

	public static string ExecutablePath
	{
		get
		{
			if (_executablePath == null)
			{
				var entry = Assembly.GetEntryAssembly();
				// With no entry assembly, for example under a native host, the process module path
				// from the native call is used instead.
				if (entry == null)
				{
					var path = new StringBuilder(256);
					Native.Kernel32.GetModuleFileName(NullHandleRef, path, path.Capacity);

					_executablePath = Path.GetFullPath(path.ToString());
				}
				else
				{
					var location = entry.Location;
					var uri = new Uri(location);

					// A file URI yields a local path. Any other scheme is kept as the URI text.
					_executablePath = uri.Scheme == "file" ? PathHelper.GetLocalPath(location) : uri.ToString();
				}
			}
			return _executablePath;
		}
	}

	#region [.helpers.]
	/// <summary>
	/// Appending Fragment restores a "#" part that Uri splits off, so a file name containing "#" is
	/// not cut short.
	/// </summary>
	private static string GetLocalPath(string fileName)
	{
		var uri = new Uri(fileName);
		return uri.LocalPath + uri.Fragment;
	}
	#endregion

	#region [.unmanaged.]
	/// <summary>
	/// A null module handle makes GetModuleFileName return the path of the process's own
	/// executable.
	/// </summary>
	public static readonly HandleRef NullHandleRef = new(null, IntPtr.Zero);
	#endregion
}
