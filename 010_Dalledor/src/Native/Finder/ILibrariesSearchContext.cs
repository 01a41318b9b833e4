/*
 * Builds a set of libraries to locate, each required or optional and tied to no version, a major,
 * major.minor or major.minor.patch version. Each Required or Optional call returns a location
 * object for that one library, and FindLibraryPaths runs the search for the context.
 */
namespace Native.Finder {
    interface ILibrariesSearchContext {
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
}
