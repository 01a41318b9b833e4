namespace Dalledor.Network.AsyncSocket
{
    /// <summary>
    /// A connection accepted by a server, which can also send to another connection of the server.
    /// </summary>
    public interface IServerSocketConnection : ISocketConnection
    {
        void BeginSendTo(ISocketConnection connection, byte[] buffer);
    }
}
