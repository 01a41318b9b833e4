namespace Native.Finder
{
	using Native.Finder.Sources;

    /// <summary>
    /// Provides extensions for the builder.
    /// </summary>
    internal static class LibrarySearchDirectoriesBuilderExtensions
    {
        /// <summary>
        /// Appends a source that enumerates directories from the given environment variable.
        /// </summary>
        /// <param name="builder">This.</param>
        /// <param name="variableName">Name of the environment variable.</param>
        /// <returns>This.</returns>
        public static LibrarySearchDirectoriesBuilder AddEnvironmentVariable(this LibrarySearchDirectoriesBuilder builder, string variableName)
        {
            return builder.AddSource(new EnvironmentVariableSource(variableName));
        }

        /// <summary>
        /// Appends a source that enumerates directories from the application base directory.
        /// </summary>
        /// <param name="builder">This.</param>
        /// <returns>This.</returns>
        public static LibrarySearchDirectoriesBuilder AddBasePath(this LibrarySearchDirectoriesBuilder builder)
        {
            return builder.AddSource(new BasePathSource());
        }

        /// <summary>
        /// Appends a source that enumerates directories in "runtimes" subdiretory.
        /// </summary>
        /// <param name="builder">This.</param>
        /// <returns>This.</returns>
        public static LibrarySearchDirectoriesBuilder AddRuntimes(this LibrarySearchDirectoriesBuilder builder)
        {
            // Adds the runtimes folder source for the detected platform.
            return builder.AddSource(RuntimesSource.Detect());
        }

        /// <summary>
        /// Appends a source that enumerates directories in "runtimes" subdiretory.
        /// </summary>
        /// <param name="builder">This.</param>
		/// <param name="platform">Platform to query.</param>
		/// <param name="appendProcessorArchitectureSuffix">True to append 'x86', 'x64' or 'arm' to the source platform.</param>
		/// <returns>This.</returns>
		public static LibrarySearchDirectoriesBuilder AddRuntimes(this LibrarySearchDirectoriesBuilder builder, string platform, bool appendProcessorArchitectureSuffix = true)
        {
            return builder.AddSource(new RuntimesSource(platform, appendProcessorArchitectureSuffix));
        }

        /// <summary>
        /// Appends a source that enumerates the system's shared library folders (Linux only).
        /// </summary>
        /// <param name="builder">This.</param>
        /// <returns>This.</returns>
        public static LibrarySearchDirectoriesBuilder AddSystemLibraries(this LibrarySearchDirectoriesBuilder builder)
        {
            return builder.AddSource(new SystemLibrariesSource());
        }

        /// <summary>
        /// Appends a source that enumerates directories from the <see cref="System.AppContext"/>.
        /// </summary>
        /// <param name="builder">This.</param>
        /// <returns>This.</returns>
        public static LibrarySearchDirectoriesBuilder AddAppContext(this LibrarySearchDirectoriesBuilder builder)
        {
            // Uses the NATIVE_DLL_SEARCH_DIRECTORIES key, also the AppContextSource default.
            return builder.AddSource(new AppContextSource("NATIVE_DLL_SEARCH_DIRECTORIES"));
        }

        /// <summary>
        /// Appends a source that enumerates directories from the <see cref="System.AppContext"/>.
        /// </summary>
        /// <param name="builder">This.</param>
        /// <param name="key">Application context key.</param>
        /// <returns>This.</returns>
        public static LibrarySearchDirectoriesBuilder AddAppContext(this LibrarySearchDirectoriesBuilder builder, string key)
        {
            return builder.AddSource(new AppContextSource(key));
        }
    }
}
