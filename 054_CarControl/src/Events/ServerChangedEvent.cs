/*
 * Declares an event whose arguments hold one IServer. The constructor rejects null, so Server is
 * set on every instance.
 */
using CarControl.DataStorage;
using Dalledor;
using Dalledor.Events;
using Dalledor.Verify;

namespace CarControl.Events
{
	public sealed class ServerChangedEvent : EventBase<ServerChangedEventArgs>
	{
	}

    public class ServerChangedEventArgs
    {
        public IServer Server { get; }

        public ServerChangedEventArgs(IServer server)
        {
            Argument.IsNotNull(server, nameof(server));
            Server = server;
        }
    }
}
