/*
 * Result codes for path validation: None, an Unknown catch-all, and specific failures such as
 * empty, relative, too-long, inaccessible or separator-ending paths.
 */
namespace CarControl.Framework
{
    public enum PathValidationError
    {
        None,
        Unknown,
        PathIsEmpty,
        ContainsInvalidCharacters,
        PathIsNotAbsolute,
        SpecifiedDriveNotFound,
        FilePathIsTooLong,
        DirectoryPathIsTooLong,
        AccessDenied,
        FileNameEndsWithPathSeparator
    }
}
