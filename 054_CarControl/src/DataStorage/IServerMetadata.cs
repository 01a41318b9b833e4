/*
 * Describes a server's display and host details; only the IP address and HTTP port are settable.
 */
namespace CarControl.DataStorage
{
	public interface IServerMetadata : IIdentifiable<long>
{
System.String DisplayName{ get; }
System.String HostName{ get; }
System.String Description{ get; }
System.String IPAddress{ get; set; }
System.Nullable<System.Int32> HttpServicePort{ get; set; }

}
}
