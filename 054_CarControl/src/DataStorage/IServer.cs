/*
 * Describes a server record keyed by a long id: Guid, name, optional metadata link, deletion flag
 * and timestamps.
 */
namespace CarControl.DataStorage
{
	public interface IServer : IIdentifiable<long>
{
System.Guid Guid{ get; }
System.String Name{ get; }
System.Nullable<System.Int64> MetadataId{ get; }
[Dalledor.CanBeNull]
IServerMetadata Metadata{ get; }
System.Boolean IsDeleted{ get; }
System.DateTime CreatedOn{ get; }
System.Nullable<System.DateTime> DeletedOn{ get; }

}
}
