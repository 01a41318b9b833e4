/*
 * Describes a stored image: size, timestamp, format, Guid key, raw bytes and display name.
 */
namespace CarControl.DataStorage
{
	public interface IStoredImage : IIdentifiable<long>
{
System.Int32 Width{ get; }
System.Int32 Height{ get; }
System.DateTime TimeStamp{ get; }
System.String Format{ get; }
System.Guid ImageKey{ get; }
byte[] ImageData{ get; }
System.String DisplayName{ get; }

}
}
