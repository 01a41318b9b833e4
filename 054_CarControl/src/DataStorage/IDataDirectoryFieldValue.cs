/*
 * A stored string value for one field of one record, reachable by ids or by objects.
 */
namespace CarControl.DataStorage
{
    public interface IDataDirectoryFieldValue : IIdentifiable<long>
    {
        long FieldId { get; }
        
        long RecordId { get; }
        
        string Value { get; }

        IDataDirectoryField Field { get; }

        IDataDirectoryRecord Record { get; }
    }
}
