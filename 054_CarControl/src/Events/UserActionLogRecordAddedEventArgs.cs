using CarControl.DataStorage;
using Dalledor.Events;
using System;

namespace CarControl.Events
{
    /// <summary>
    /// Represents the event data sent to the subscribers of a user action log record added event.
    /// </summary>
    public sealed class UserActionLogRecordAddedEventArgs : EventArgs
    {
        /// <summary>
        /// The record is stored unchecked and may be null.
        /// </summary>
        public IUserActionLogRecord Record { get; }

        /// <summary>
        /// No event class in this file uses these arguments as its payload.
        /// </summary>
        public UserActionLogRecordAddedEventArgs(IUserActionLogRecord record)
        {
            Record = record;
        }
    }
}
