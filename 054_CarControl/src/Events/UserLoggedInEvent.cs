using CarControl.DataStorage;
using Dalledor.Events;
using System;

namespace CarControl.Events
{
    /// <summary>
    /// Occurs when a user logged into the system.
    /// </summary>
    public sealed class UserLoggedInEvent : EventBase<UserLoggedInEventArgs>
    {
    }

    /// <summary>
    /// Represents arguments for the <see cref="UserLoggedInEvent"/>
    /// event.
    /// </summary>
    public sealed class UserLoggedInEventArgs : EventArgs
    {
        /// <summary>
        /// The user is not checked and may be null.
        /// </summary>
        public UserLoggedInEventArgs(IUser user)
        {
            User = user;
        }

        public IUser User { get; }
    }
}
