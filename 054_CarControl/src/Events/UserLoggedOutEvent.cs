using CarControl.DataStorage;
using Dalledor.Events;
using System;

namespace CarControl.Events
{
    /// <summary>
    /// Occurs when a user logged out of the system.
    /// </summary>
    public sealed class UserLoggedOutEvent : EventBase<UserLoggedOutEventArgs>
    {
    }

    /// <summary>
    /// Represents arguments for the <see cref="UserLoggedOutEvent"/>
    /// event.
    /// </summary>
    public sealed class UserLoggedOutEventArgs : EventArgs
    {
        /// <summary>
        /// SessionTimeSpan is stored as given. Nothing prevents a zero or negative length.
        /// </summary>
        public UserLoggedOutEventArgs(IUser user, TimeSpan sessionTimeSpan)
        {
            User = user;
            SessionTimeSpan = sessionTimeSpan;
        }

        public IUser User { get; }

        public TimeSpan SessionTimeSpan { get; }
    }
}
