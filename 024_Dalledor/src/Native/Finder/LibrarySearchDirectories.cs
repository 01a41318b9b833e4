/*
 * Collects native library search directories lazily from an ordered list of sources. Nothing is
 * read when the object is built. The enumerator asks the next source to append its directories
 * only after the collected ones run out, so a search that stops early never touches later sources.
 * Every appended path is made absolute and dropped if it duplicates a collected one, ignoring one
 * trailing separator, or if it is not an existing directory; otherwise it is cached in _paths.
 * Sources are consumed once, so later enumerations replay the cache and reach only sources not yet
 * popped.
 */
namespace Native.Finder
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using Native.Finder;

    /// <summary>
    /// User defined native library search directories.
    /// </summary>
    internal class LibrarySearchDirectories : ILibrarySearchDirectoryReceiver, IEnumerable<string>
    {
        /// <summary>
        /// Loads a default library search directories.
        /// </summary>
        /// <param name="environmentVariableSuffix">Optional suffix to be appended to the environment variable.</param>
        /// <returns>A default search service.</returns>
        public static LibrarySearchDirectories GetDefault(string environmentVariableSuffix = null)
        {
            var builder = new LibrarySearchDirectoriesBuilder();

            // A non-empty suffix adds a more specific variable ahead of the generic one. For
            // example, suffix FOO reads OVERRIDE_NATIVE_DLL_DIRECTORY_FOO first.
            if (!(environmentVariableSuffix is null || environmentVariableSuffix.Length == 0))
                builder.AddEnvironmentVariable("OVERRIDE_NATIVE_DLL_DIRECTORY_" + environmentVariableSuffix);

            // Order sets priority: environment overrides, then runtimes, the application folder,
            // app context settings and finally the system's library folders.
            builder                
                .AddEnvironmentVariable("OVERRIDE_NATIVE_DLL_DIRECTORY")
                .AddRuntimes()
                .AddBasePath()
                .AddAppContext()
                .AddSystemLibraries();

            return builder.Build();
        }

		/// <summary>
		/// Initializes a new instance of the <see cref="LibrarySearchDirectories"/> class.
		/// </summary>
		/// <param name="sources">Optional sources for path enumeration.</param>
		public LibrarySearchDirectories(params ILibrarySearchDirectorySource[] sources)
        {
            // Prepares the sources.
            if (sources != null && sources.Length > 0)
            {
                _sources = new Stack<ILibrarySearchDirectorySource>(sources.Length);
                // Pushing in reverse leaves sources[0] on top, so Pop hands the sources out in the
                // order given. Null entries are skipped. With no sources, _sources stays null, and
                // MoveNext checks for that.
                for (int i = sources.Length - 1; i >= 0; i--)
                {
                    var source = sources[i];
                    if (source == null)
                        continue;

                    _sources.Push(source);
                }
            }
        }

        private readonly List<string> _paths = new List<string>();
        private readonly Stack<ILibrarySearchDirectorySource> _sources;
        private void AppendPathCore(string path)
        {
            _paths.Add(path);
        }

        private static bool EndsInDirectorySeparator(string path)
        {
            if (path.Length == 0)
                return false;

            char c = path[path.Length - 1];
            return c == Path.DirectorySeparatorChar || c == Path.AltDirectorySeparatorChar;
        }

        private bool Contains(string path)
        {
            // Paths are compared ordinally. A path with a trailing separator and one without count
            // as equal when they differ only by that last character, e.g. /opt/lib/ matches
            // /opt/lib.
            bool endsInDirectory = EndsInDirectorySeparator(path);
			foreach(string otherPath in _paths)
			{
                bool otherEndsInDirectory = EndsInDirectorySeparator(otherPath);
                if (endsInDirectory == otherEndsInDirectory)
                {
                    if (!string.Equals(otherPath, path, StringComparison.Ordinal))
                        continue;

                    return true;
                }

                // Here path has the separator and otherPath does not, so otherPath must be exactly
                // path minus its last character.
                if(endsInDirectory)
                {
                    // NOTE: compare without directory separator.
                    if (otherPath.Length != path.Length - 1 || !path.StartsWith(otherPath, StringComparison.Ordinal))
                        continue;

                    return true;
                }

                // This is the mirror case, where otherPath carries the extra separator.
                if(otherEndsInDirectory)
                {
					// NOTE: other with directory separator.
					if (otherPath.Length != path.Length + 1 || !otherPath.StartsWith(path, StringComparison.Ordinal))
						continue;

					return true;
                }
            }

            return false;
        }

        /// <inheritdoc />
        void ILibrarySearchDirectoryReceiver.Append(string path)
        {
            if (path == null || path.Length <= 0)
                return; // No path.


            // Normalizing before the duplicate check makes relative and absolute spellings of one
            // directory compare equal.
            path = Path.GetFullPath(path); // Normalize.

            if (Contains(path))
                return; // Already present.

            try
            {
                // Missing or unreadable directories are dropped silently instead of failing the
                // enumeration.
                if (!Directory.Exists(path))
                    return; // Does not exists.
            }
            catch // Cannot read that path.
            {
                return;
            }

            AppendPathCore(path);
        }

        /// <inheritdoc />
        public Enumerator GetEnumerator()
        {
            return new Enumerator(this);
        }

        IEnumerator<string> IEnumerable<string>.GetEnumerator()
        {
            return GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        /// <summary>
        /// Enumerates the search directories.
        /// </summary>
        public struct Enumerator : IEnumerator<string>
        {
            private readonly LibrarySearchDirectories _owner;
            private int _index;
            public Enumerator(LibrarySearchDirectories owner)
            {
                _owner = owner;
                _index = -1;
            }

            /// <inheritdoc />
            public string Current
            {
                get { return _owner._paths[_index]; }
            }

            object IEnumerator.Current
            {
                get { return Current; }
            }

            /// <inheritdoc />
            public bool MoveNext()
            {
                _index++;

                // Once past the cache, sources are popped one at a time until one of them appends
                // a new path at _index. A source that adds nothing new is still consumed, and the
                // loop moves on; this happens when its paths are empty, duplicates or missing.
                if (_index >= _owner._paths.Count)
                {
                    var sources = _owner._sources;
                    if(sources != null && sources.Count > 0)
                    {
                        do
                        {
                            var source = sources.Pop();
                            source.AppendTo(_owner);

                            if (_index < _owner._paths.Count)
                                return true;

                        } while (sources.Count > 0);
                    }

                    // All sources are exhausted, and _index stays past the end of _paths.
                    return false;
                }

                return true;
            }

            /// <inheritdoc />
            public void Reset()
            {
                // After a reset, enumeration replays the cached paths first, then pulls from any
                // sources not yet popped.
                _index = -1;
            }

            /// <inheritdoc />
            public void Dispose()
            {
                // Empty.
            }
        }
    }
}
