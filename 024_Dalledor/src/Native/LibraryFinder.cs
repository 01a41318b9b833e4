/*
 * Locates native library files. A library name and optional version are turned into a platform
 * file name by an ILibraryFileNameFormatter, and each directory of a LibrarySearchDirectories is
 * probed for that file. The GetOptionalFileName and GetRequiredFileName overloads look for a
 * single file and return the first directory match, or else null or a DllNotFoundException.
 * CreateContext instead returns a search context in which several required and optional libraries
 * are registered first. FindLibraryPaths then picks one directory holding every required file and
 * at least one file overall, and the location objects expose FullPath only after that call.
 */
namespace Native
{
    using System;
    using System.Text;
    using Native.Finder;
    using Native.Finder.Sources;

    /// <summary>
    /// Provides search for native libraries.
    /// </summary>
    internal class LibraryFinder : ILibraryFinder
    {
        /// <summary>
        /// Windows names use at most one version component, so Format("foo", 1, 2) still yields
        /// foo-1.dll.
        /// </summary>
        private sealed class WindowsLibraryFinder : LibraryFinder
        {
            public WindowsLibraryFinder(string environmentVariableSuffix = null)
                : base(
                        LibrarySearchDirectories.GetDefault(environmentVariableSuffix),
                        LibraryFileNameFormatter.ForWindows(maxVersionComponents: 1)
                )
            {
                // Empty.
            }
        }

        /// <summary>
        /// Linux names keep all three components, e.g. Format("foo", 1, 2) gives libfoo.so.1.2.
        /// </summary>
        private sealed class LinuxLibraryFinder : LibraryFinder
        {
            public LinuxLibraryFinder(string environmentVariableSuffix = null)
                : base(
                        LibrarySearchDirectories.GetDefault(environmentVariableSuffix),
                        LibraryFileNameFormatter.ForLinux(maxVersionComponents: 3)
                )
            {
                // Empty.
            }
        }

        private sealed class MacOSLibraryFinder : LibraryFinder
        {
            public MacOSLibraryFinder(string environmentVariableSuffix = null)
                : base(
                        LibrarySearchDirectories.GetDefault(environmentVariableSuffix),
                        LibraryFileNameFormatter.ForMacOS(maxVersionComponents: 3)
                )
            {
                // Empty.
            }
        }

        /// <summary>
        /// environmentVariableSuffix flows to LibrarySearchDirectories.GetDefault, which adds an
        /// extra override variable for it.
        /// </summary>
        public static ILibraryFinder GetDefault(string environmentVariableSuffix = null)
        {
            // Every Unix platform gets the Linux naming, and an unrecognized PlatformID throws
            // PlatformNotSupportedException.
            switch (Environment.OSVersion.Platform)
            {
                case PlatformID.Win32NT:
                    return new WindowsLibraryFinder(environmentVariableSuffix);

                case PlatformID.Unix:
                    return new LinuxLibraryFinder(environmentVariableSuffix);

                case PlatformID.MacOSX:
                    return new MacOSLibraryFinder(environmentVariableSuffix);

                default:
                    throw new PlatformNotSupportedException(string.Format("OS platform {0} is not supported.", Environment.OSVersion.Platform));
            }
        }

        /// <summary>
        /// The finder shares one LibrarySearchDirectories across all its lookups and contexts, so
        /// directories collected by one search stay cached for the next.
        /// </summary>
        public LibraryFinder(LibrarySearchDirectories searchDirectories, ILibraryFileNameFormatter fileNameFormatter)
        {
            if (searchDirectories == null)
                throw new ArgumentNullException(nameof(searchDirectories));

            if (fileNameFormatter == null)
                throw new ArgumentNullException(nameof(fileNameFormatter));

            SearchDirectories = searchDirectories;
            FileNameFormatter = fileNameFormatter;
        }

        /// <summary>
        /// Gets a user defined search directories.
        /// </summary>
        protected LibrarySearchDirectories SearchDirectories { get; }

        /// <summary>
        /// Gets a library file name formatter.
        /// </summary>
        protected ILibraryFileNameFormatter FileNameFormatter { get; }

        /// <inheritdoc />
        public virtual ILibrariesSearchContext CreateContext()
        {
            // Each context gets a fresh enumerator but uses the same directory cache and
            // formatter.
            return new LibrariesSearchContext(SearchDirectories, FileNameFormatter);
        }

        /// <summary>
        /// Any exception while combining or probing, such as invalid path characters, counts as not
        /// found.
        /// </summary>
        protected static string TryPath(string path, string fileName)
        {
            try
            {
                path = System.IO.Path.Combine(path, fileName);
                if (System.IO.File.Exists(path))
                    return path;
            }
            catch { /* Empty */ }

            return null;
        }

        /// <summary>
        /// Directories are probed in source priority order, and the first hit wins. Enumeration
        /// pulls further sources only while earlier directories lack the file.
        /// </summary>
        private string TryFindFile(string fileName)
        {
            foreach (string path in SearchDirectories)
            {
                string result = TryPath(path, fileName);
                if (result != null)
                    return result;
            }

            return null;
        }

        private string GetRequiredCore(string fileName)
        {
            string fullPath = TryFindFile(fileName);
            // Required lookups differ from optional ones only in turning null into
            // DllNotFoundException.
            if (fullPath == null)
                throw new System.DllNotFoundException("Unable to locate the " + fileName + " library.");

            return fullPath;
        }

        /// <inheritdoc />
        public virtual string GetOptionalFileName(string libraryName)
        {
            // The formatter supplies the file name pattern, e.g. GetOptionalFileName("foo") on
            // Linux probes each directory for libfoo.so.
            return TryFindFile(FileNameFormatter.Format(libraryName));
        }

        /// <inheritdoc />
        public virtual string GetOptionalFileName(string libraryName, int major)
        {
            return TryFindFile(FileNameFormatter.Format(libraryName, major));
        }

        /// <inheritdoc />
        public virtual string GetOptionalFileName(string libraryName, int major, int minor)
        {
            return TryFindFile(FileNameFormatter.Format(libraryName, major, minor));
        }

        /// <inheritdoc />
        public virtual string GetOptionalFileName(string libraryName, int major, int minor, int patch)
        {
            return TryFindFile(FileNameFormatter.Format(libraryName, major, minor, patch));
        }

        /// <inheritdoc />
        public string GetRequiredFileName(string libraryName)
        {
            return GetRequiredCore(FileNameFormatter.Format(libraryName));
        }

        /// <inheritdoc />
        public string GetRequiredFileName(string libraryName, int major)
        {
            return GetRequiredCore(FileNameFormatter.Format(libraryName, major));
        }

        /// <inheritdoc />
        public string GetRequiredFileName(string libraryName, int major, int minor)
        {
            return GetRequiredCore(FileNameFormatter.Format(libraryName, major, minor));
        }

        /// <inheritdoc />
        public string GetRequiredFileName(string libraryName, int major, int minor, int patch)
        {
            return GetRequiredCore(FileNameFormatter.Format(libraryName, major, minor, patch));
        }

        /// <summary>
        /// Holds the search state for a batch of libraries. It owns its own enumerator over the
        /// shared search directories, the directory being probed and the registered location
        /// objects, which FindLibraryPaths fills in.
        /// </summary>
        private class LibrariesSearchContext : ILibrariesSearchContext
        {
            private readonly LibrarySearchDirectories _searchPaths;
            /// <summary>
            /// This mutable struct is kept in a non-readonly field, so MoveNext calls advance this
            /// stored copy.
            /// </summary>
            private LibrarySearchDirectories.Enumerator _enumerator;
            private readonly ILibraryFileNameFormatter _fileNameFormatter;
            private string _currentPath;
            /// <summary>
            /// Registration order is kept, and CreateException lists the required names in this
            /// order.
            /// </summary>
            private readonly System.Collections.Generic.List<RequiredLibraryLocationImpl> _required = new System.Collections.Generic.List<RequiredLibraryLocationImpl>();
            private readonly System.Collections.Generic.List<OptionalLibraryLocationImpl> _optional = new System.Collections.Generic.List<OptionalLibraryLocationImpl>();

            public LibrariesSearchContext(LibrarySearchDirectories searchPaths, ILibraryFileNameFormatter fileNameFormatter)
            {
                if (searchPaths == null)
                    throw new ArgumentNullException(nameof(searchPaths));

                if (fileNameFormatter == null)
                    throw new ArgumentNullException(nameof(fileNameFormatter));

                _searchPaths = searchPaths;
                _fileNameFormatter = fileNameFormatter;


                // At least one search directory must exist before anything can be registered, and
                // the first one becomes _currentPath.
                _enumerator = searchPaths.GetEnumerator();
                if (!_enumerator.MoveNext())
                    throw new System.DllNotFoundException("No native library search paths are defined.");

                _currentPath = _enumerator.Current;
            }

            public bool SearchStarted { get; private set; }

            public bool Completed { get; private set; }

            private RequiredLibraryLocation AddRequired(string name)
            {
                // A location registered after the search would never be filled by
                // FindLibraryPaths, so registration is refused here.
                if (Completed)
                    throw new InvalidOperationException("Cannot be called after " + nameof(FindLibraryPaths) + "().");

                // Each location keeps a reference back to this context so its FullPath getter can
                // check Completed.
                var result = new RequiredLibraryLocationImpl(this, name);
                _required.Add(result);
                return result;
            }

            private OptionalLibraryLocation AddOptional(string name)
            {
                if (Completed)
                    throw new InvalidOperationException("Cannot be called after " + nameof(FindLibraryPaths) + "().");

                var result = new OptionalLibraryLocationImpl(this, name);
                _optional.Add(result);
                return result;
            }

            /// <inheritdoc />
            public RequiredLibraryLocation Required(string name)
            {
                // The location's FileName holds the formatted file name, e.g. Required("foo", 1)
                // on Windows records foo-1.dll.
                return AddRequired(_fileNameFormatter.Format(name));
            }

            /// <inheritdoc />
            public RequiredLibraryLocation Required(string name, int major)
            {
                return AddRequired(_fileNameFormatter.Format(name, major));
            }

            /// <inheritdoc />
            public RequiredLibraryLocation Required(string name, int major, int minor)
            {
                return AddRequired(_fileNameFormatter.Format(name, major, minor));
            }

            /// <inheritdoc />
            public RequiredLibraryLocation Required(string name, int major, int minor, int patch)
            {
                return AddRequired(_fileNameFormatter.Format(name, major, minor, patch));
            }

            /// <inheritdoc />
            public OptionalLibraryLocation Optional(string name)
            {
                return AddOptional(_fileNameFormatter.Format(name));
            }

            /// <inheritdoc />
            public OptionalLibraryLocation Optional(string name, int major)
            {
                return AddOptional(_fileNameFormatter.Format(name, major));
            }

            /// <inheritdoc />
            public OptionalLibraryLocation Optional(string name, int major, int minor)
            {
                return AddOptional(_fileNameFormatter.Format(name, major, minor));
            }

            /// <inheritdoc />
            public OptionalLibraryLocation Optional(string name, int major, int minor, int patch)
            {
                return AddOptional(_fileNameFormatter.Format(name, major, minor, patch));
            }

            /// <summary>
            /// Clears every found path, so locations filled in a rejected directory do not carry
            /// over to the next one.
            /// </summary>
            private void Reset()
            {
                foreach (var required in _required)
                    required.Reset();

                foreach (var optional in _optional)
                    optional.Reset();
            }

            /// <summary>
            /// Unlike LibraryFinder.TryPath, this one catches nothing, so an exception from
            /// Path.Combine or File.Exists propagates out of FindLibraryPaths.
            /// </summary>
            private static string TryPath(string path, string fileName)
            {
                path = System.IO.Path.Combine(path, fileName);
                if (!System.IO.File.Exists(path))
                    return null; // Not found.

                return path;
            }

            /// <summary>
            /// The message lists the requested file names and every search directory. Enumerating
            /// _searchPaths again replays the cache and also reaches any sources not yet popped.
            /// </summary>
            private Exception CreateException()
            {
                var message = new System.Text.StringBuilder();
                message.Append("Unable to locate ");
                // The plural wording is used only for two or more required names. With none, the
                // list after "library:" is empty.
                if (_required.Count > 1)
                    message.Append("one or more of the following libraries: ");
                else
                    message.Append("library: ");

                bool first = true;
                foreach (var required in _required)
                {
                    if (first)
                        first = false;
                    else
                        message.Append(", ");

                    message.Append(required.FileName);
                }
                message.AppendLine();


                message.AppendLine("Tested locations:");
                foreach (var path in _searchPaths)
                    message.AppendLine(path);

                return new System.DllNotFoundException(message.ToString());
            }

            /// <summary>
            /// Called when a directory is rejected. Running out of directories ends the whole
            /// search with the exception from CreateException.
            /// </summary>
            private void NextPath()
            {
                Reset();
                if (!_enumerator.MoveNext())
                    throw CreateException();

                _currentPath = _enumerator.Current;
            }

            /// <inheritdoc />
            public void FindLibraryPaths()
            {
                // Completed is set even when the search throws, so a failed search cannot be
                // retried on the same context.
                if (Completed)
                    throw new InvalidOperationException("Cannot be called twice.");

                // With nothing registered, the search completes at once without probing.
                if (_required.Count == 0 && _optional.Count == 0)
                {
                    Completed = true;
                    return;
                }

                try
                {

                    // Each pass probes _currentPath. The loop ends either by break when a
                    // directory qualifies or by NextPath throwing.
                    for (; ; )
                    {
                        // found and skip restart at zero for each directory.
                        int found = 0;
                        bool skip = false;

                        //
                        // Try to locate all required libraries.
                        //					

                        foreach (var required in _required)
                        {
                            // All required files must sit in the same directory, and the first
                            // miss abandons this directory.
                            string path = TryPath(_currentPath, required.FileName);
                            if (path == null) // Not found?
                            {
                                skip = true;
                                break;
                            }

                            // Files are marked as found immediately; if a later required file is
                            // missing, the Reset inside NextPath clears these marks.
                            required.MarkAsFound(path);
                            found++;
                        }

                        if (skip)
                        {
                            NextPath();
                            continue;
                        }

                        //
                        // Try to locate optional libraries.
                        //

                        foreach (var optional in _optional)
                        {
                            // Optional files are found only in the directory already chosen for
                            // the required ones.
                            string path = TryPath(_currentPath, optional.FileName);
                            if (path != null) // Found?
                            {
                                optional.MarkAsFound(path);
                                found++;
                            }
                        }

                        // found counts required and optional hits, so a directory is accepted only
                        // when it has every required file and at least one file in all. Example:
                        // required A and B, optional C, directory D1 holding A only and D2 holding
                        // A and B. D1 is abandoned at B and Reset clears A. D2 marks A and B, so
                        // found is 2, C stays null if absent, and the loop breaks.
                        if (found == 0)
                        {
                            NextPath();
                            continue;
                        }

                        break;
                    }
                }
                finally
                {
                    // This runs on success and failure alike, so the location getters stop
                    // throwing InvalidOperationException and report the outcome instead.
                    _enumerator.Dispose();
                    Completed = true;
                }
            }


            private sealed class RequiredLibraryLocationImpl : RequiredLibraryLocation
            {
                private string _fullPath;


                public RequiredLibraryLocationImpl(LibrariesSearchContext context, string fileName)
                    : base(fileName)
                {
                    Context = context;
                }

                private LibrariesSearchContext Context { get; }

                public override string FullPath
                {
                    get
                    {
                        if (!Context.Completed)
                            throw new InvalidOperationException("Search must be done first.");

                        // After the search, a required file that was not found throws
                        // DllNotFoundException carrying its file name.
                        return _fullPath ?? throw new DllNotFoundException(FileName);
                    }
                }

                /// <summary>
                /// Only FindLibraryPaths calls this, and Reset sets the path back to null between
                /// directories.
                /// </summary>
                public void MarkAsFound(string fullPath)
                {
                    _fullPath = fullPath;
                }

                public void Reset()
                {
                    _fullPath = null;
                }
            }

            private sealed class OptionalLibraryLocationImpl : OptionalLibraryLocation
            {
                private string _fullPath;


                public OptionalLibraryLocationImpl(LibrariesSearchContext context, string fileName)
                    : base(fileName)
                {
                    Context = context;
                }

                private LibrariesSearchContext Context { get; }

                /// <summary>
                /// An optional result is null when the file was not in the chosen directory.
                /// </summary>
                public override string FullPath
                {
                    get
                    {
                        if (!Context.Completed)
                            throw new InvalidOperationException("Search must be done first.");

                        return _fullPath;
                    }
                }

                public void MarkAsFound(string fullPath)
                {
                    _fullPath = fullPath;
                }

                public void Reset()
                {
                    _fullPath = null;
                }
            }
        }
    }
}
