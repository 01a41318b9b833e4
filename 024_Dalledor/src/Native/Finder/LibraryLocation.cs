namespace Native.Finder
{
    /// <summary>
    /// Represents an abstract base class of a library or plugin search result.
    /// </summary>
    internal abstract class LibraryLocation
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="LibraryLocation"/> class.
        /// </summary>
        /// <param name="fileName">File name provided to the find library paths.</param>
        protected LibraryLocation(string fileName)
        {
            // The formatted file name searched for, not a path; may be null if the caller passes
            // null.
            FileName = fileName;
        }

        /// <summary>
        /// Gets the file name parameter of the original search request.
        /// </summary>
        public string FileName { get; }
    }
}
