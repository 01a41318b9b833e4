/*
 * Sink that accepts search directory paths one at a time through Append.
 */
namespace Native.Finder;

internal interface ILibrarySearchDirectoryReceiver
{
    void Append(string path);
}
