/*
 * Builds full file paths by appending a file name to a directory obtained from
 * DirectoryNameGenerator, using the same four bases. EnsurePathExists creates the parent directory
 * of such a path before the file is opened.
 */
using System;
using System.IO;
using System.Reflection;

namespace Dalledor.Diagnostics
{
	/// <summary>
	/// Генератор имени файлов
	/// </summary>
	public static class FileNameGenerator
	{
		/// <summary>
		/// Takes a file path, not a directory path. Its parent directory is created if absent, and
		/// Directory.CreateDirectory also creates any missing intermediate directories.
		/// </summary>
		public static void EnsurePathExists(string path)
		{
			var directory = Path.GetDirectoryName(path);
			if (!Directory.Exists(directory))
			{
				Directory.CreateDirectory(directory);
			}
		}

		public static string FromSpecialFolder(Environment.SpecialFolder specialFolder, string subPath, string fileName)
		{
			// The subPath is placed between the special folder and the file name, for example
			// folder, "Logs", "app.log" gives folder\Logs\app.log.
			return Path.Combine(DirectoryNameGenerator.FromSpecialFolder(specialFolder, subPath), fileName);
		}

		public static string FromSpecialFolder(Environment.SpecialFolder specialFolder, string fileName)
		{
			return Path.Combine(DirectoryNameGenerator.FromSpecialFolder(specialFolder), fileName);
		}

		public static string FromAssemblyLocation(Assembly asm, string subPath, string fileName)
		{
			return Path.Combine(DirectoryNameGenerator.FromAssemblyLocation(asm, subPath), fileName);
		}

		public static string FromAssemblyLocation(string subPath, string fileName)
		{
			// The DirectoryNameGenerator overload called here uses GetCallingAssembly, whose
			// caller is this class. The directory is therefore that of the assembly containing
			// FileNameGenerator, not that of the code calling this method.
			return Path.Combine(DirectoryNameGenerator.FromAssemblyLocation(subPath), fileName);
		}

		public static string FromAssemblyLocation(string fileName)
		{
			// As in the overload above, the directory comes from the assembly containing this
			// class.
			return Path.Combine(DirectoryNameGenerator.FromAssemblyLocation(), fileName);
		}

		public static string FromDomainLocation(AppDomain appDomain, string subPath, string fileName)
		{
			return Path.Combine(DirectoryNameGenerator.FromDomainLocation(appDomain, subPath), fileName);
		}

		public static string FromDomainLocation(string subPath, string fileName)
		{
			// Uses AppDomain.CurrentDomain, so the file sits under the running domain's base
			// directory.
			return Path.Combine(DirectoryNameGenerator.FromDomainLocation(subPath), fileName);
		}

		public static string FromDomainLocation(string fileName)
		{
			return Path.Combine(DirectoryNameGenerator.FromDomainLocation(), fileName);
		}

		public static string FromCurrentDirectory(string subPath, string fileName)
		{
			return Path.Combine(DirectoryNameGenerator.FromCurrentDirectory(subPath), fileName);
		}

		public static string FromCurrentDirectory(string fileName)
		{
			// Resolved against the working directory at call time.
			return Path.Combine(DirectoryNameGenerator.FromCurrentDirectory(), fileName);
		}
	}
}
