namespace Native.Finder
{
    using System;

    /// <summary>
    /// Provides a base class for native library search directories sources.
    /// </summary>
    internal abstract class LibrarySearchDirectorySourceBase : ILibrarySearchDirectorySource
    {
        /// <inheritdoc />
        public abstract void AppendTo(ILibrarySearchDirectoryReceiver receiver);

        /// <summary>
        /// Any failure to read the base directory yields an empty string, which sources treat as no
        /// directory.
        /// </summary>
        protected static string BaseDirectory
        {
            get
            {
                try
                {
                    return AppContext.BaseDirectory;
                }
                catch { /* Empty */ }

                return string.Empty;
            }
        }

		/// <summary>
		/// Narrows index and length to the non-whitespace span; an all-blank span ends with length
		/// 0.
		/// </summary>
		internal static void TrimWhiteSpace(string paths, ref int index, ref int length)
		{
			int end = index + length;

			// leading
			bool allSpaces = true;
			for (int i = index; i < end; ++i)
			{
				if (!(char.IsWhiteSpace(paths[i])))
				{
					length -= i - index;
					index = i;
					allSpaces = false;
					break;
				}
			}

			if (allSpaces)
			{
				length = 0;
				return;
			}

			for (int i = end - 1; i >= index; --i)
			{
				if (!char.IsWhiteSpace(paths[i]))
				{
					length = i - index + 1;
					break;
				}
			}
		}

		/// <summary>
		/// Splits a list of directories by the separator and appends each of them to the receiver.
		/// </summary>
		/// <param name="receiver">Receiver of the directories.</param>
		/// <param name="paths">Separated list of directories.</param>
		/// <param name="separator">Separator of the list.</param>
		protected static void AppendSeparated(ILibrarySearchDirectoryReceiver receiver, string paths, char separator)
        {
			int lastEnumeratedIndex = 0;
			do
			{
				// Each segment ends at the next separator or at the string end; empty segments are
				// skipped.
				int index = paths.IndexOf(separator, lastEnumeratedIndex);
				int length = (index < 0 ? paths.Length : index) - lastEnumeratedIndex;
                TrimWhiteSpace(paths, ref lastEnumeratedIndex, ref length);

				if (length > 0)
                    receiver.Append(paths.Substring(lastEnumeratedIndex, length));
				// When no separator remains, index is -1 so this becomes 0 and the loop stops; a
				// trailing separator also stops it.
				lastEnumeratedIndex = index + 1;
			}
			while (lastEnumeratedIndex > 0 && lastEnumeratedIndex < paths.Length);
		}

		/// <summary>
		/// Splits a semicolon (Windows) or colon separated list of directories and appends each of them to the receiver.
		/// </summary>
		/// <param name="receiver">Receiver of the directories.</param>
		/// <param name="paths">Separated list of directories.</param>
		protected static void AppendSeparated(ILibrarySearchDirectoryReceiver receiver, string paths)
		{
            // Windows lists use ';' because ':' appears in drive letters; other platforms use ':'.
            var sep = Environment.OSVersion.Platform == PlatformID.Win32NT ? ';' : ':';
            AppendSeparated(receiver, paths, sep);
		}
	}
}
