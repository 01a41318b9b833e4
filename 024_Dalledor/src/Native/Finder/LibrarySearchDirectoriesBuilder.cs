namespace Native.Finder
{
    using System;
    using System.Collections.Generic;
    using Native.Finder;
    using Native.Finder.Sources;

    /// <summary>
    /// Builder for search directories.
    /// </summary>
    internal sealed class LibrarySearchDirectoriesBuilder
    {
        /// <summary>
        /// Sources keep insertion order, which becomes search priority.
        /// </summary>
        private readonly List<ILibrarySearchDirectorySource> _sources = new List<ILibrarySearchDirectorySource>();

        /// <summary>
        /// Appends a source of directories.
        /// </summary>
        /// <param name="source">Source of directories.</param>
        /// <returns>This.</returns>
        public LibrarySearchDirectoriesBuilder AddSource(ILibrarySearchDirectorySource source)
        {
            if (source == null)
                throw new ArgumentNullException(nameof(source));

            _sources.Add(source);
            return this;
        }

        /// <summary>
        /// Builds the search directories.
        /// </summary>
        /// <returns>Directories aggregator.</returns>
        public LibrarySearchDirectories Build()
        {
            // The builder's sources are copied, so later additions do not affect a built instance.
            return new LibrarySearchDirectories(_sources.ToArray());
        }
    }
}
