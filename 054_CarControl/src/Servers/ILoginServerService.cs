/*
 * A server service whose current server can be set.
 */
using CarControl.DataStorage;

namespace CarControl.Servers
{
    public interface ILoginServerService : IServerService
    {
        void SetServer(IServer server);
    }
}
