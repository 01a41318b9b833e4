using Dalledor;
using Dalledor.Events;
using Dalledor.Verify;
using System;

namespace CarControl.Events
{
    /// <summary>
    /// Represents arguments for the <see cref="LoginFailureEvent"/>
    /// event.
    /// </summary>
    public sealed class LoginFailureEventArgs
    {
        /// <summary>
        /// Initializes a new instance of <see cref="LoginFailureEventArgs"/>.
        /// </summary>
        /// <param name="errorMessage">
        /// Non-empty <see cref="string"/> representing the error message of failed log-in
        /// for a user.
        /// </param>
        /// <param name="exception"> 
        /// Exception throwed because of log-in failed
        /// </param>
        public LoginFailureEventArgs(string errorMessage, Exception exception = null)
        {
            // Whitespace-only messages pass; only null and empty are rejected.
            Argument.IsNeitherNullNorEmpty(errorMessage, nameof(errorMessage));
            ErrorMessage = errorMessage;
            // The exception is optional and null when the failure had no exception.
            Exception = exception;
        }

        /// <summary>
        /// String representing the error message of failed login
        /// for a user.
        /// </summary>
        public string ErrorMessage { get; }

        /// <summary>
        /// Exception throwed because of log-in failed
        /// </summary>
        public Exception Exception { get; }
    }
}
