using CarControl.DataStorage;
using System;

namespace CarControl.Events
{
    /// <summary>
    /// Represents the event data sent to the subscribers of a server record added event.
    /// </summary>
    public sealed class ServerRecordAddedEventArgs : EventArgs
    {
        /// <summary>
        /// No null check here, unlike ServerChangedEventArgs.
        /// </summary>
        public ServerRecordAddedEventArgs(IServer server)
        {
            Server = server;
        }

        public IServer Server { get; }
    }
}
