namespace Native.Finder
{
    /// <summary>
    /// Represents the result of the optional library or plugin search.
    /// </summary>
    internal abstract class OptionalLibraryLocation : LibraryLocation
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="OptionalLibraryLocation"/> class.
        /// </summary>
        /// <param name="fileName">File name provided to the find library paths.</param>
        protected OptionalLibraryLocation(string fileName)
            : base(fileName)
        {
            // Empty.
        }

        /// <summary>
        /// Gets the full path (folder and file name) to the library, or <c>null</c> it not detected.
        /// </summary>
        public abstract string FullPath { get; }

        /// <summary>
        /// Gets the <see cref="FullPath"/> property.
        /// </summary>
        /// <param name="location"><see cref="OptionalLibraryLocation"/>.</param>
        /// <returns><see cref="FullPath"/> property.</returns>
        public static implicit operator string(OptionalLibraryLocation location)
        {
            // A null location would throw here; the conversion also throws before the search has
            // completed.
            return location.FullPath;
        }
    }
}
