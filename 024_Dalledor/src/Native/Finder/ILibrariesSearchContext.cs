/*
 * Registers wanted native libraries by name with zero to three version parts, returning a required
 * or optional location object for each. FindLibraryPaths takes no arguments, so it works from
 * whatever was registered before it.
 */
namespace Native.Finder;

internal interface ILibrariesSearchContext
{
    RequiredLibraryLocation Required(string name);

    RequiredLibraryLocation Required(string name, int major);

    RequiredLibraryLocation Required(string name, int major, int minor);

    RequiredLibraryLocation Required(string name, int major, int minor, int patch);

    OptionalLibraryLocation Optional(string name);

    OptionalLibraryLocation Optional(string name, int major);

    OptionalLibraryLocation Optional(string name, int major, int minor);

    OptionalLibraryLocation Optional(string name, int major, int minor, int patch);

    void FindLibraryPaths();
}
