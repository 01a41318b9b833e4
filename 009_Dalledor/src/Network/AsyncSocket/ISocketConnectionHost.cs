using System.Collections.Generic;

namespace Dalledor.Network.AsyncSocket
{
    /// <summary>
    /// Owns the connections made by its creators (listeners or connectors).
    /// </summary>
    public interface ISocketConnectionHost
    {
        bool Running { get; }

        void Start();

        void Stop();

        IEnumerable<ISocketConnection> GetConnections();

        ISocketConnection GetConnection(long connectionId);
    }
}
