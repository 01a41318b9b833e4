/*
 * Serializable exception with the standard constructors, including the protected one that rebuilds
 * an instance from serialized data.
 */
using System;
using System.Runtime.Serialization;

namespace CarControl.Users
{
    [Serializable]
    public class LoginAsSystemUserException : Exception
    {
        public LoginAsSystemUserException() { }
        public LoginAsSystemUserException(string message) : base(message) { }
        public LoginAsSystemUserException(string message, Exception inner) : base(message, inner) { }

        /// <summary>
        /// Called during deserialization; the base constructor restores the message and the inner
        /// exception from info.
        /// </summary>
        protected LoginAsSystemUserException(
          SerializationInfo info,
          StreamingContext context)
          : base(info, context)
        { }
    }
}
