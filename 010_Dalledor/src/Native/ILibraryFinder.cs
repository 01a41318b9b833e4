/*
 * Creates search contexts and resolves single library file names, required or optional, with up to
 * three version parts. The alias maps FFmpeg to Native.Finder, so FFmpeg.ILibrariesSearchContext
 * here is the Finder interface.
 */
using FFmpeg = Native.Finder;

namespace Native {
    interface ILibraryFinder {
        FFmpeg.ILibrariesSearchContext CreateContext();

        string GetOptionalFileName(string libraryName);

        string GetOptionalFileName(string libraryName, int major);

        string GetOptionalFileName(string libraryName, int major, int minor);

        string GetOptionalFileName(string libraryName, int major, int minor, int patch);

        string GetRequiredFileName(string libraryName);

        string GetRequiredFileName(string libraryName, int major);

        string GetRequiredFileName(string libraryName, int major, int minor);

        string GetRequiredFileName(string libraryName, int major, int minor, int patch);
    }
}
