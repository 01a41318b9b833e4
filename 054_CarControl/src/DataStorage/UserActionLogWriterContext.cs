/*
 * Carries what a user action log write needs: a required non-null message and an optional acting
 * user and log id.
 */
using CarControl.Framework;
using Dalledor;

namespace CarControl.DataStorage
{
    public sealed class UserActionLogWriterContext
    {
        [NotNull]
        public string Message { get; }

        [CanBeNull]
        public IUser User { get; }

        [CanBeNull]
        public long? LogId { get; }

        public UserActionLogWriterContext(string message, IUser user = null, long? logId = null)
        {
            Verify.Argument.IsNotNull(message, nameof(message));

            Message = message;
            User = user;
            LogId = logId;
        }
    }
}
