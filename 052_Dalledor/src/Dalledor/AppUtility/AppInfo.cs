using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Security.Permissions;
using System.Text;
using Dalledor.Annotations;
using Native;

namespace Dalledor.AppUtility
{
	/// <summary>
	/// Gets the application info.
	/// </summary>
	public static class AppInfo
	{
		private static string _productName;
		private static FileVersionInfo _appFileVersion;
		private static Type _mainType;
		private static string _executablePath;
		private static readonly object _sync = new object();
		private static readonly HandleRef NullHandleRef = new HandleRef(null, IntPtr.Zero);

		/// <summary>
		/// Gets the application name.
		/// </summary>
		public static string ProductName
		{
			get 
			{
				lock (_sync) 
				{
					// The three sources are tried in order, and each later one runs only while the
					// name is still null or empty; a non-null result is cached, but a null one is
					// searched for again on the next call.
					if (_productName == null)
					{
						// 1. From assembly attribute.
						object[] attributes = Assembly.GetEntryAssembly()?.GetCustomAttributes(typeof(AssemblyProductAttribute), false);
						if (attributes != null && attributes.Length > 0)
							_productName = ((AssemblyProductAttribute)attributes[0]).Product;
						// 2. From manifest.
						if (string.IsNullOrEmpty(_productName))
						{
							_productName = GetAppFileVersionInfo().ProductName;
							_productName = _productName?.Trim();
						}
						// 3. From assembly namespace or main type name.
						if (string.IsNullOrEmpty(_productName))
						{
							Type mainType = GetAppMainType();
							if (mainType != null)
							{
								string ns = mainType.Namespace;
								if (!string.IsNullOrEmpty(ns))
								{
									// Takes the last namespace segment, so "Dalledor.AppUtility"
									// gives "AppUtility"; a namespace with no dot, or one ending
									// in a dot, is used whole.
									int namePos = ns.LastIndexOf(".");
									if (namePos != -1 && namePos < ns.Length - 1)
										_productName = ns.Substring(namePos + 1);
									else
										_productName = ns;
								}
								else
									_productName = mainType.Name;
							}
						}
					}
				} 

				return _productName; 
			}
		}

		/// <summary>
		/// Gets the application path.
		/// </summary>
		public static string ExecutablePath
		{
			get
			{
				// The path is resolved once and cached; later calls skip this block but still run
				// the permission check below.
				if (_executablePath == null)
				{
					Assembly assembly = Assembly.GetEntryAssembly();
					if (assembly == null)
					{
						// With no entry assembly there is no managed location, so the native file
						// name of the process module is read into a 256-character buffer; passing
						// a null module handle selects the process executable.
						StringBuilder sb = new StringBuilder(256);
						Kernel32.GetModuleFileName(NullHandleRef, sb, sb.Capacity);
						_executablePath = Path.GetFullPath(sb.ToString());
					}
					else
					{
						string location = assembly.Location;
						Uri uri = new Uri(location);
						// Local file locations are turned into plain paths, while other URI
						// schemes are kept as URI text.
						_executablePath = uri.Scheme == "file" ? GetLocalPath(location) : uri.ToString();
					}
				}

				Uri location1 = new Uri(_executablePath);
				if (location1.Scheme == "file")
				{
					// The PathDiscovery demand runs on every call for file paths, so a caller
					// without that permission gets a security exception even after the path has
					// been cached.
					FileIOPermission permission = new FileIOPermission(FileIOPermissionAccess.PathDiscovery, _executablePath);
					permission.Demand();
				}

				return _executablePath;
			}
		}

		/// <summary>
		/// Gets the product title of the executable application.
		/// </summary>
		public static string ProductTitle => GetProductTitle(GetEntryAssembly());

		/// <summary>
		/// Gets the date of last commit in Version Control System (VCS) or compiled date if VCS not used.
		/// </summary>
		public static DateTimeOffset? VcsCommitDate => GetVcsCommitDate(GetEntryAssembly());

		/// <summary>
		/// Gets the date of last compilation.
		/// </summary>
		public static DateTimeOffset? CompileDate => GetCompileDate(GetEntryAssembly());

		/// <summary>
		/// Gets the full version of the executable application.
		/// </summary>
		public static string FullVersion => GetFullVersion(GetEntryAssembly());

		/// <summary>
		/// Gets the copyright information.
		/// </summary>
		public static string Copyright => GetCopyright(GetEntryAssembly());

		/// <summary>
		/// Gets the product title of assembly.
		/// </summary>
		public static string GetProductTitle(Assembly assembly)
		{
			string title = string.Empty;
			Attribute attribute = Attribute.GetCustomAttribute(assembly, typeof(AssemblyTitleAttribute));
			if (attribute != null)
				title = ((AssemblyTitleAttribute) attribute).Title;
			return title;
		}

		public static DateTimeOffset? GetCompileDate(Assembly assembly)
		{
			return (Attribute.GetCustomAttribute(assembly, typeof(AssemblyCompileDateAttribute)) as AssemblyCompileDateAttribute)?.CompileDate;
		}

		public static DateTimeOffset? GetVcsCommitDate(Assembly assembly)
		{
			return (Attribute.GetCustomAttribute(assembly, typeof(AssemblyVcsCommitDateAttribute)) as AssemblyVcsCommitDateAttribute)?.CommitDate;
		}

		/// <summary>
		/// Gets the full version of assembly.
		/// </summary>
		public static string GetFullVersion(Assembly assembly)
		{
			string additional = string.Empty;
			Attribute attribute = Attribute.GetCustomAttribute(assembly, typeof(AssemblyConfigurationAttribute));
			if (attribute != null)
				additional = ((AssemblyConfigurationAttribute) attribute).Configuration;

			Version version = assembly.GetName().Version;
			StringBuilder sb = new StringBuilder($"{version.Major}.{version.Minor}.{version.Build}");
			if (!string.IsNullOrEmpty(additional))
				sb.Append("-" + additional);
			if (version.Revision != 0)
				sb.Append(string.Format(" (rev {0})", version.Revision));
			return sb.ToString();
		}

		/// <summary>
		/// Gets copyright information of the assembly.
		/// </summary>
		public static string GetCopyright(Assembly assembly)
		{
			Attribute attribute = Attribute.GetCustomAttribute(assembly, typeof(AssemblyCopyrightAttribute));
			if (attribute != null)
				return ((AssemblyCopyrightAttribute) attribute).Copyright;
			return string.Empty;
		}

		private static FileVersionInfo GetAppFileVersionInfo()
		{
			lock (_sync) 
			{
				if (_appFileVersion == null)
				{
					Type mainType = GetAppMainType();
					// Prefers the module that holds the entry-point type and falls back to
					// ExecutablePath when no such type is found.
					_appFileVersion = FileVersionInfo.GetVersionInfo(mainType != null ? mainType.Module.FullyQualifiedName : ExecutablePath);
				}
			}

			return _appFileVersion;
		}

		private static string GetLocalPath(string fileName)
		{
			Uri uri = new Uri(fileName);
			// Uri.LocalPath leaves out anything after a '#', so the fragment is appended back to
			// keep those characters in the returned path.
			return uri.LocalPath + uri.Fragment;
		}

		private static Type GetAppMainType()
		{
			lock (_sync)
			{
				if (_mainType == null)
				{
					Assembly assembly = Assembly.GetEntryAssembly();
					if (assembly != null)
						_mainType = assembly.EntryPoint?.ReflectedType;
				}
			}

			return _mainType;
		}

		private static Assembly GetEntryAssembly()
		{
			Assembly entryAssembly = Assembly.GetEntryAssembly();
			// Keeps the public attribute properties from handing a null assembly to the Get*
			// methods when the process has no managed entry assembly.
			Verify.State.IsTrue(entryAssembly != null, "No entry application.");
			return entryAssembly;
		}
	}
}
