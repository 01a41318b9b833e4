/*
 * A record of a data directory, holding its field values as a read-only list.
 */
using System.Collections.Generic;

namespace CarControl.DataStorage
{
    public interface IDataDirectoryRecord : IIdentifiable<long>
    {
        long DataDirectoryId { get; }
        
        IDataDirectory DataDirectory { get; }
        
        IReadOnlyList<IDataDirectoryFieldValue> Values { get; }
    }
}
