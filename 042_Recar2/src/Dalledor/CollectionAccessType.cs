using System;

namespace Dalledor
{
    /// <summary>
    /// Special annotation to provide the Resharper's code analysis which will help
    /// solve an 'Actual type or Enumerable is never used' issue
    /// Specify how method interacts with object
    /// </summary>
    [Flags]
    internal enum CollectionAccessType
    {
        None = 0,
        Read = 1,
        ModifyExistingContent = 2,
        /// <summary>
        /// Includes the ModifyExistingContent bit, so UpdatedContent is 6 and also tests true for
        /// ModifyExistingContent.
        /// </summary>
        UpdatedContent = ModifyExistingContent | 4
    }
}
