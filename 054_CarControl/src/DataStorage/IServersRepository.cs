/*
 * Extends the writable server repository with TryModifyEntry, in blocking and async forms that
 * each return bool.
 */
using System.Threading.Tasks;

namespace CarControl.DataStorage
{
	public interface IServersRepository : IWriteableRepository<IServer, ServersFilter, Order<ServerEntryField>, ServerData>
{
bool TryModifyEntry(IServer server);
Task<bool> TryModifyEntryAsync(IServer server);
}
}
