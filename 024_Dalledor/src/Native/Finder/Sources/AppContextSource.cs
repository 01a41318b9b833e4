namespace Native.Finder.Sources
{
    using System;

    /// <summary>
    /// Enumerates a semicolon or colon(Unix) separated list of directories added from the application runtime host.
    /// </summary>
    internal sealed class AppContextSource : LibrarySearchDirectorySourceBase
    {
        private string GetValue()
        {
            try
            {
                // Non-string values and lookup failures are both treated as not defined.
                return AppContext.GetData(Key) as string;
            }
            catch { /* Empty */ }

            return null;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="AppContextSource"/> class.
        /// </summary>
        /// <param name="key">Name of the context.</param>
        public AppContextSource(string key = "NATIVE_DLL_SEARCH_DIRECTORIES")
        {
            if (key == null)
                throw new ArgumentNullException(nameof(key));

            Key = key;
        }

        private string Key { get; }

        /// <inheritdoc />
        public override void AppendTo(ILibrarySearchDirectoryReceiver receiver)
        {
            if (receiver == null)
                throw new ArgumentNullException(nameof(receiver));

            string data = GetValue();
            if (data == null || data.Length == 0)
                return; // Not defined.

            AppendSeparated(receiver, data);
        }
    }
}
