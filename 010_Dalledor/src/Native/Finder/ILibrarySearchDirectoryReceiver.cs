/*
 * Accepts search directory paths one at a time.
 */
namespace Native.Finder {
    interface ILibrarySearchDirectoryReceiver {
        void Append(string path);
    }
}
