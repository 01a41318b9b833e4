/*
 * Resolves native library file names from a name and up to three version parts, in optional and
 * required forms. It also creates search contexts, so several libraries can be registered first
 * and then searched together.
 */
using Native.Finder;

namespace Native;

internal interface ILibraryFinder
{
    ILibrariesSearchContext CreateContext();

    string GetOptionalFileName(string libraryName);

    string GetOptionalFileName(string libraryName, int major);

    string GetOptionalFileName(string libraryName, int major, int minor);

    string GetOptionalFileName(
        string libraryName,
        int major,
        int minor,
        int patch);

    string GetRequiredFileName(string libraryName);

    string GetRequiredFileName(string libraryName, int major);

    string GetRequiredFileName(string libraryName, int major, int minor);

    string GetRequiredFileName(
        string libraryName,
        int major,
        int minor,
        int patch);
}
