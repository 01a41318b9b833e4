/*
 * Builds directory paths from one of four bases: a special folder, an assembly's file location, an
 * AppDomain base directory, or the current working directory. Each base can be combined with a
 * sub-path. Overloads without a sub-path pass an empty string, and Path.Combine returns the base
 * unchanged for an empty second part.
 */
using System;
using System.IO;
using System.Reflection;

namespace Dalledor.Diagnostics
{
	/// <summary>
	/// Генератор путей к каталогам.
	/// </summary>
	public static class DirectoryNameGenerator
	{
		public static string FromSpecialFolder(Environment.SpecialFolder specialFolder, string subPath)
		{
			return Path.Combine(Environment.GetFolderPath(specialFolder), subPath);
		}

		public static string FromSpecialFolder(Environment.SpecialFolder specialFolder)
		{
			return FromSpecialFolder(specialFolder, string.Empty);
		}

		public static string FromAssemblyLocation(Assembly assembly, string subPath)
		{
			Verify.Argument.IsNotNull(assembly, nameof(assembly));
			// Going through Uri.LocalPath turns the assembly's Location into a plain file-system
			// path before its directory is taken.
			var uri = new Uri(assembly.Location);
			var directory = Path.GetDirectoryName(uri.LocalPath);
			// A null or empty subPath returns the directory itself. This avoids calling
			// Path.Combine with null, which would throw.
			if (!string.IsNullOrEmpty(subPath))
			{
				return Path.Combine(directory, subPath);
			}
			else
			{
				return directory;
			}
		}

		public static string FromAssemblyLocation(Assembly assembly)
		{
			return FromAssemblyLocation(assembly, string.Empty);
		}

		public static string FromAssemblyLocation(string subPath)
		{
			// GetCallingAssembly is evaluated here, so it names the assembly whose code called
			// this overload, not the overload it forwards to.
			var asm = Assembly.GetCallingAssembly();
			return FromAssemblyLocation(asm, subPath);
		}

		public static string FromAssemblyLocation()
		{
			// The assembly is captured here and passed on explicitly, for the same reason as in
			// the string overload.
			var asm = Assembly.GetCallingAssembly();
			return FromAssemblyLocation(asm);
		}

		public static string FromDomainLocation(AppDomain appDomain, string subPath)
		{
			Verify.Argument.IsNotNull(appDomain, nameof(appDomain));
			return Path.Combine(appDomain.BaseDirectory, subPath);
		}

		public static string FromDomainLocation(AppDomain appDomain)
		{
			return FromDomainLocation(appDomain, string.Empty);
		}

		public static string FromDomainLocation(string subPath)
		{
			return FromDomainLocation(AppDomain.CurrentDomain, subPath);
		}

		public static string FromDomainLocation()
		{
			return FromDomainLocation(string.Empty);
		}

		public static string FromCurrentDirectory(string subPath)
		{
			// "." resolves against the process working directory at call time, so the result
			// changes whenever that directory changes.
			return Path.Combine(Path.GetFullPath("."), subPath);
		}

		public static string FromCurrentDirectory()
		{
			return FromCurrentDirectory(string.Empty);
		}
	}
}
