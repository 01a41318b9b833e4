/*
 * Contract for one socket connection: its Id, both endpoints, the BaseSocketConnectionCreater
 * behind it, settable Connected and WriteQueueLenght, and calls to send a buffer, receive and
 * disconnect.
 */
#region

using System.Collections.Concurrent;
using System.Net;
using System.Net.Sockets;
using Dalledor.Diagnostics;
 

#endregion

namespace Dalledor.Network.AsyncSocket {
    public interface ISocketConnection {
        long Id { get; }

        IPEndPoint LocalEndPoint { get; }

        IPEndPoint RemoteEndPoint { get; }

        BaseSocketConnectionCreater Creater { get; }

        bool Connected { get; set; }

        int WriteQueueLenght { get; set; }

        void BeginSend(byte[] buffer);

        void BeginReceive();

        void BeginDisconnect();
    }
}
