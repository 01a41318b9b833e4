/*
 * Pairs an exception with the socket connection it concerns, for event handlers. Both are set once
 * in the constructor and are read-only afterwards, and neither argument is checked for null.
 */
using System;

namespace Dalledor.Network.AsyncSocket
{
    public class ExceptionEventArgs : EventArgs
    {
        private readonly ISocketConnection _connection;
        private readonly Exception _exception;

        public ExceptionEventArgs(ISocketConnection connection, Exception exception)
        {
            _connection = connection;
            _exception = exception;
        }

        public ISocketConnection Connection
        {
            get { return _connection; }
        }

        public Exception Exception
        {
            get { return _exception; }
        }
    }
}
