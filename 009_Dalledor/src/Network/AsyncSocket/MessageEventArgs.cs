/*
 * Adds to the connection event data a message's bytes and whether the server sent it. The array is
 * stored as passed, without a copy, so handlers share it with whoever raised the event.
 */
using System;
using System.Net.Sockets;

namespace Dalledor.Network.AsyncSocket
{
    public class MessageEventArgs : ConnectionEventArgs
    {
        private readonly Byte[] _buffer;
        private readonly Boolean _sentByServer;

        public MessageEventArgs(ISocketConnection connection, Byte[] buffer, Boolean sentByServer) :
            base(connection)
        {
            _buffer = buffer;
            _sentByServer = sentByServer;
        }

        public Byte[] Buffer
        {
            get { return _buffer; }
        }

        public Boolean SentByServer
        {
            get { return _sentByServer; }
        }
    }
}
