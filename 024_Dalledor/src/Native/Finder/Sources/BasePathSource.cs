namespace Native.Finder.Sources
{
    /// <summary>
    /// Appends an application directory as a search directory.
    /// </summary>
    internal sealed class BasePathSource : LibrarySearchDirectorySourceBase
    {
        /// <inheritdoc />
        public override void AppendTo(ILibrarySearchDirectoryReceiver receiver)
        {
            // BaseDirectory returns empty on failure, so nothing is appended in that case.
            string value = BaseDirectory;

			if (value == null || value.Length == 0)
                return;

            receiver.Append(value);
        }
    }
}
