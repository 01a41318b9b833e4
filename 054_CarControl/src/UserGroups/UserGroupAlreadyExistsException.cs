/*
 * Serializable exception with the three usual constructors, raised for a user group that already
 * exists.
 */
using System;

namespace CarControl.UserGroups
{
    [Serializable]
    public class UserGroupAlreadyExistsException : Exception
    {
        public UserGroupAlreadyExistsException() { }
        public UserGroupAlreadyExistsException(string message) : base(message) { }
        public UserGroupAlreadyExistsException(string message, Exception inner) : base(message, inner) { }
    }
}
