namespace Native.Finder
{
    /// <summary>
    /// Represents the result of the required library or plugin search.
    /// </summary>
    internal abstract class RequiredLibraryLocation : LibraryLocation
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="RequiredLibraryLocation"/> class.
        /// </summary>
        /// <param name="fileName">File name provided to the find library paths.</param>
        protected RequiredLibraryLocation(string fileName)
            : base(fileName)
        {
            // Empty.
        }

        /// <summary>
        /// Gets the full path (folder and file name) to the library.
        /// </summary>
        public abstract string FullPath { get; }

        /// <summary>
        /// Gets the <see cref="FullPath"/> property.
        /// </summary>
        /// <param name="location"><see cref="RequiredLibraryLocation"/>.</param>
        /// <returns><see cref="FullPath"/> property.</returns>
        public static implicit operator string(RequiredLibraryLocation location)
        {
            // Converting a required location throws if the search is incomplete or the file was
            // not found.
            return location.FullPath;
        }
    }
}
