namespace Dalledor.Network.AsyncSocket
{
    /// <summary>
    /// Makes the connections of a host: a listener accepts them, a connector opens them.
    /// </summary>
    public interface ISocketConnectionCreator
    {
        string Name { get; }

        void Start();

        void Stop();
    }
}
