/*
 * One field of a data directory, with its owning directory as id and object, a type name as a
 * string, an order and permissions.
 */
namespace CarControl.DataStorage
{
    public interface IDataDirectoryField : IIdentifiable<long>
    {
        long DataDirectoryId { get; }

        IDataDirectory DataDirectory { get; }
        
        string Type { get; }
        
        string Name { get; }
        
        string DisplayName { get; }
        
        int Order { get; }
        
        Permissions Permissions { get; }
    }
}
