/*
 * Turns a library name, plus up to three version numbers, into a file name string.
 */
namespace Native.Finder {
    interface ILibraryFileNameFormatter {
        string Format(string libraryName);

        string Format(string libraryName, int major);

        string Format(string libraryName, int major, int minor);

        string Format(string libraryName, int major, int minor, int patch);
    }
}
