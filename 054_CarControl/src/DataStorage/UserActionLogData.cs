/*
 * Immutable entry for a user action log: a required message plus an optional user and optional log
 * id; a null message throws.
 */
using CarControl.Framework;
using Dalledor;

namespace CarControl.DataStorage
{
    public sealed class UserActionLogData
    {
        [NotNull]
        public string Message { get; }

        [CanBeNull]
        public IUser User { get; }
        
        [CanBeNull]
        public long? LogId { get; }

        public UserActionLogData(string message, IUser user = null, long? logId = null)
        {
            Verify.Argument.IsNotNull(message, nameof(message));

            Message = message;
            User = user;
            LogId = logId;
        }
    }
}
