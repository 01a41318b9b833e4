/*
 * Pushes its directories into a given receiver instead of returning them.
 */
namespace Native.Finder {
    interface ILibrarySearchDirectorySource {
        void AppendTo(ILibrarySearchDirectoryReceiver receiver);
    }
}
