/*
 * Builds a library file name from a name and up to three version parts.
 */
namespace Native.Finder;

internal interface ILibraryFileNameFormatter
{
    string Format(string libraryName);

    string Format(string libraryName, int major);

    string Format(string libraryName, int major, int minor);

    string Format(string libraryName, int major, int minor, int patch);
}
