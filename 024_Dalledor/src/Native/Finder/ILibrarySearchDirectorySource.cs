/*
 * Source that pushes its directories into a given receiver, one Append call each.
 */
namespace Native.Finder;

internal interface ILibrarySearchDirectorySource
{
    void AppendTo(ILibrarySearchDirectoryReceiver receiver);
}
