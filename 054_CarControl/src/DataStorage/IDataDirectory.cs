/*
 * A data directory: names, sort order, its fields, and an optional key field given both as a
 * nullable id and as the resolved field.
 */
using System.Collections.Generic;

namespace CarControl.DataStorage
{
    public interface IDataDirectory : IIdentifiable<long>
    {
        string Name { get; }
        
        string DisplayName { get; }
        
        int Order { get; }
        
        long? KeyFieldId { get; }

        IDataDirectoryField KeyField { get; }

        IReadOnlyList<IDataDirectoryField> Fields { get; }
    }
}
