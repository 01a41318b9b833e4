/*
 * Copies the files of application profile roots into a tech-support report. Write walks each root
 * that ShouldWriteRoot accepts, and WriteRoot adds the root's top-level files plus the files of
 * every subdirectory lying inside a registered profile directory. Each copied file becomes a
 * formatter entry named from the root's prefix and the file's path relative to the root. Listing
 * goes through EnumerateDirectoriesSafe and EnumerateFilesSafe, which swallow every exception and
 * just yield fewer paths, and a failure reading one file is logged without stopping the rest.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using Dalledor.Diagnostics.Logs;

namespace Dalledor.AppServices
{
    public class ApplicationProfileReportPart : ITechSupportReportPart
    {
        private static readonly ILog Log = LogManager.GetLog(typeof(ApplicationProfileReportPart));

        public ApplicationProfileReportPart(IApplicationProfileService applicationProfileService)
        {
            Verify.Argument.IsNotNull(applicationProfileService, nameof(applicationProfileService));

            ApplicationProfileService = applicationProfileService;
        }

        [NotNull]
        public IApplicationProfileService ApplicationProfileService { get; }

        protected virtual bool ShouldWriteRoot(IApplicationProfileRoot root)
        {
            return true;
        }

        /// <summary>
        /// ShouldWriteFile receives the usage of the directory the file was found in, and Root for
        /// top-level files.
        /// </summary>
        protected virtual bool ShouldWriteFile(IApplicationProfileRoot root, ApplicationProfileDirectoryUsage directoryUsage, string fileName)
        {
            return true;
        }

        /// <summary>
        /// Gives each root usage its own prefix, so files with the same relative path in different
        /// roots get distinct entry names; unknown usages fall back to plain Profile.
        /// </summary>
        protected virtual string GetEntryRootName(IApplicationProfileRoot root)
        {
            string entryRootName;

            switch (root.Usage)
            {
                case ApplicationProfileRootUsage.LocalMachine:
                    entryRootName = "Profile/LocalMachine";
                    break;
                case ApplicationProfileRootUsage.LocalUser:
                    entryRootName = "Profile/LocalUser";
                    break;
                case ApplicationProfileRootUsage.RoamingUser:
                    entryRootName = "Profile/RoamingUser";
                    break;
                default:
                    entryRootName = "Profile";
                    break;
            }

            return entryRootName;
        }

        /// <summary>
        /// Cuts the root path off the file path, keeps the separator that follows it, and turns
        /// backslashes into forward slashes. For a LocalUser root C:\P\App and file
        /// C:\P\App\Logs\a.txt, Substring(8) gives \Logs\a.txt and the entry is
        /// Profile/LocalUser/Logs/a.txt. A root written as C:\P\App\ has length 9, exceptPart drops
        /// to 8, and the result is the same.
        /// </summary>
        protected virtual string GetReportEntryName(IApplicationProfileRoot root, string fullFilePath)
        {
            var fullRootPath = root.FullPath;
            var exceptPart = fullRootPath.Length;

            if (fullRootPath.Length > 0 && (fullRootPath[fullRootPath.Length - 1] == Path.DirectorySeparatorChar || fullRootPath[fullRootPath.Length - 1] == Path.AltDirectorySeparatorChar))
            {
                exceptPart--;
            }

            return GetEntryRootName(root) + fullFilePath.Substring(exceptPart).Replace('\\', '/');
        }

        private void WriteRoot(ITechSupportReportFormatter formatter, IApplicationProfileRoot root)
        {
            // fileName is the full path returned by enumeration and is used both to open the file
            // and to build its entry name; a null directory is treated as Root usage.
            void WriteFile(IApplicationProfileDirectory directory, string fileName)
            {
                if (ShouldWriteFile(root, directory?.Usage ?? ApplicationProfileDirectoryUsage.Root, fileName))
                {
                    try
                    {
                        // FileShare.ReadWrite allows reading a file that other handles still have
                        // open for reading or writing.
                        using (var inStream = new FileStream(fileName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                        {
                            using (var outStream = formatter.CreateEntry(GetReportEntryName(root, fileName)))
                            {
                                inStream.CopyTo(outStream);
                            }
                        }
                    }
                    catch (FileNotFoundException)
                    {
                        // File got deleted between enumeration and copying.
                    }
                    catch (Exception exception)
                    {
                        Log.Error(string.Format(CultureInfo.InvariantCulture, "Failed to add file '{0}' to tech support report.", fileName), exception);
                    }
                }
            }

            // A root folder that was never created is skipped rather than reported as an error.
            if (!Directory.Exists(root.FullPath))
            {
                return;
            }

            var rootDirectoryInfo = root.RootDirectory;
            foreach (var fileName in EnumerateFilesSafe(root.FullPath, "*", SearchOption.TopDirectoryOnly))
            {
                WriteFile(rootDirectoryInfo, fileName);
            }

            // Every nested directory is listed, but its files are written only when
            // GetApplicationProfileDirectory maps it to a registered non-root directory, so files
            // in unregistered folders are left out. Each directory lists only its own files, so
            // top-level files are not written twice.
            foreach (var directoryPath in EnumerateDirectoriesSafe(root.FullPath, "*", SearchOption.AllDirectories))
            {
                var directory = GetApplicationProfileDirectory(directoryPath, root);

                if (directory != null)
                {
                    foreach (var fileName in EnumerateFilesSafe(directoryPath, "*", SearchOption.TopDirectoryOnly))
                    {
                        WriteFile(directory, fileName);
                    }
                }
            }
        }

        /// <summary>
        /// Depth-first, pre-order listing that yields each directory before its subdirectories.
        /// Creating the enumerable, getting the enumerator and each MoveNext are all caught with a
        /// bare catch, and a failure only ends the listing of that one directory. The finally block
        /// disposes the enumerator even when the consumer stops early.
        /// </summary>
        private static IEnumerable<string> EnumerateDirectoriesSafe(string path, string pattern, SearchOption searchOption)
        {
            IEnumerable<string> directories = null;

            try
            {
                directories = Directory.EnumerateDirectories(path, "*", SearchOption.TopDirectoryOnly);
            }
            catch
            {
            }

            if (directories != null)
            {
                IEnumerator<string> enumerator;

                try
                {
                    enumerator = directories.GetEnumerator();
                }
                catch
                {
                    enumerator = null;
                }

                if (enumerator != null)
                {
                    try
                    {
                        while (true)
                        {
                            // Only MoveNext is guarded, because C# does not allow yield return
                            // inside a try block that has a catch clause.
                            try
                            {
                                if (!enumerator.MoveNext())
                                {
                                    break;
                                }
                            }
                            catch
                            {
                                break;
                            }

                            var directory = enumerator.Current;
                            yield return directory;

                            if (searchOption == SearchOption.AllDirectories)
                            {
                                foreach (var subDirectory in EnumerateDirectoriesSafe(directory, pattern, SearchOption.AllDirectories))
                                {
                                    yield return subDirectory;
                                }
                            }
                        }
                    }
                    finally
                    {
                        enumerator.Dispose();
                    }
                }
            }
        }

        /// <summary>
        /// Same guarded pattern for files. With AllDirectories it first recurses into every
        /// subdirectory and then yields this directory's own files; every call in this class passes
        /// TopDirectoryOnly.
        /// </summary>
        private static IEnumerable<string> EnumerateFilesSafe(string path, string pattern, SearchOption searchOption)
        {
            if (searchOption == SearchOption.AllDirectories)
            {
                IEnumerable<string> directories;

                try
                {
                    directories = Directory.EnumerateDirectories(path, "*", SearchOption.TopDirectoryOnly);
                }
                catch
                {
                    directories = null;
                }

                if (directories != null)
                {
                    IEnumerator<string> enumerator;

                    try
                    {
                        enumerator = directories.GetEnumerator();
                    }
                    catch
                    {
                        enumerator = null;
                    }

                    if (enumerator != null)
                    {
                        try
                        {
                            while (true)
                            {
                                try
                                {
                                    if (!enumerator.MoveNext())
                                    {
                                        break;
                                    }
                                }
                                catch
                                {
                                    break;
                                }

                                foreach (var file in EnumerateFilesSafe(enumerator.Current, pattern, SearchOption.AllDirectories))
                                {
                                    yield return file;
                                }
                            }
                        }
                        finally
                        {
                            enumerator.Dispose();
                        }
                    }
                }
            }

            IEnumerable<string> files;

            try
            {
                files = Directory.EnumerateFiles(path, pattern, SearchOption.TopDirectoryOnly);
            }
            catch
            {
                files = null;
            }

            if (files != null)
            {
                IEnumerator<string> enumerator;

                try
                {
                    enumerator = files.GetEnumerator();
                }
                catch
                {
                    enumerator = null;
                }

                if (enumerator != null)
                {
                    try
                    {
                        while (true)
                        {
                            try
                            {
                                if (!enumerator.MoveNext())
                                {
                                    break;
                                }
                            }
                            catch
                            {
                                break;
                            }

                            yield return enumerator.Current;
                        }
                    }
                    finally
                    {
                        enumerator.Dispose();
                    }
                }
            }
        }

        /// <summary>
        /// Picks the first registered non-root directory whose path equals the scanned path or is
        /// one of its ancestors, so C:\P\App\Logs\2024 maps to the directory registered at
        /// C:\P\App\Logs. Both comparisons use ordinal, case-sensitive string equality.
        /// </summary>
        private static IApplicationProfileDirectory GetApplicationProfileDirectory(string path, IApplicationProfileRoot root)
        {
            return root.Directories.Where(d => d.Usage != ApplicationProfileDirectoryUsage.Root).FirstOrDefault(directory => directory.FullPath == path || IsSubPath(path, directory.FullPath));
        }

        /// <summary>
        /// Returns true when subpath is a proper ancestor of path, climbing path's parents up to
        /// the root and comparing each parent's FullName. A path equal to subpath returns false, so
        /// the caller tests equality separately.
        /// </summary>
        private static bool IsSubPath(string path, string subpath)
        {
            var directoryInfo = new DirectoryInfo(path);
            var subDirectoryInfo = new DirectoryInfo(subpath);

            while (directoryInfo.Parent != null)
            {
                if (directoryInfo.Parent.FullName == subDirectoryInfo.FullName)
                {
                    return true;
                }

                directoryInfo = directoryInfo.Parent;
            }

            return false;
        }

        /// <summary>
        /// Roots are processed in the order the service enumerates them, each written fully before
        /// the next.
        /// </summary>
        public void Write(ITechSupportReportFormatter formatter)
        {
            Verify.Argument.IsNotNull(formatter, nameof(formatter));

            foreach (var root in ApplicationProfileService.Roots)
            {
                if (ShouldWriteRoot(root))
                {
                    WriteRoot(formatter, root);
                }
            }
        }
    }
}
