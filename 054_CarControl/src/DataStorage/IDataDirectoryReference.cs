/*
 * A named, permissioned reference to a directory, listing the field references that map its fields
 * onto registration log fields.
 */
using System.Collections.Generic;

namespace CarControl.DataStorage
{
    public interface IDataDirectoryReference : IIdentifiable<long>
    {
        string Name { get; }

        long DataDirectoryId { get; }

        Permissions Permissions { get; }

        IDataDirectory DataDirectory { get; }

        IReadOnlyList<IDataDirectoryFieldReference> References { get; }
    }
}
