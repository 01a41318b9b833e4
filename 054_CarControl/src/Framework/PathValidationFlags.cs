/*
 * Flags for path validation. For example, FilePath | MustExist gives 1 | 4 = 5.
 */
using System;

namespace CarControl.Framework
{
    [Flags]
    public enum PathValidationFlags
    {
        None = 0,
        FilePath = 1,
        DirectoryPath = 2,
        MustExist = 4
    }
}
