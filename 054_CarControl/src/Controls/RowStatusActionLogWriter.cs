/*
 * Turns the pending changes of grid rows into user action log records. Write and WriteAsync both
 * collect every message first through GetMessages, which reads the current user once. They then
 * hand the messages to the log service one at a time. A non-critical failure is logged and
 * reported as false instead of being thrown.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using CarControl.DataStorage;
using CarControl.Users;
using Dalledor;
using Dalledor.Diagnostics.Logs;

namespace CarControl.Controls
{
    /// <summary>
    /// Writes the user action log of a grid's changes: every row whose RowStatus is not Normal
    /// gives its change messages for the current user, and each message becomes one log record.
    /// </summary>
    public sealed class RowStatusActionLogWriter
    {
        private static readonly ILog Log = LogManager.GetLog(typeof(RowStatusActionLogWriter));

        private readonly IUserActionLogService _userActionLogService;
        private readonly IUserService _userService;

        public RowStatusActionLogWriter([NotNull] IUserActionLogService userActionLogService, [NotNull] IUserService userService)
        {
            Verify.Argument.IsNotNull(userActionLogService, nameof(userActionLogService));
            Verify.Argument.IsNotNull(userService, nameof(userService));

            _userActionLogService = userActionLogService;
            _userService = userService;
        }

        /// <summary>
        /// Returns false when a record could not be written.
        /// </summary>
        public bool Write(IEnumerable<IChangeTrackingRowController> rows)
        {
            Verify.Argument.IsNotNull(rows, nameof(rows));

            try
            {
                // GetMessages builds the whole list before the first AddRecord. If a row's
                // GetListChangeMessages throws, nothing is written. If AddRecord fails partway,
                // the records added before it stay written.
                foreach (UserActionLogWriterContext message in GetMessages(rows))
                {
                    _userActionLogService.AddRecord(new UserActionLogData(message.Message, message.User, message.LogId));
                }
                return true;
            }
            catch (System.Exception exc) when (!exc.IsCritical())
            {
                // Exceptions that IsCritical flags pass through this catch. Any other exception is
                // logged here and becomes a false result.
                Log.Error("Write() failed.", exc);
                return false;
            }
        }

        public async Task<bool> WriteAsync(IEnumerable<IChangeTrackingRowController> rows, CancellationToken cancellationToken)
        {
            Verify.Argument.IsNotNull(rows, nameof(rows));

            try
            {
                foreach (UserActionLogWriterContext message in GetMessages(rows))
                {
                    // Cancellation is checked before each record, so records added before it stay
                    // in the log. OperationCanceledException is kept out of the catch filter, so
                    // it reaches the caller instead of becoming false.
                    cancellationToken.ThrowIfCancellationRequested();
                    await _userActionLogService.AddRecordAsync(new UserActionLogData(message.Message, message.User, message.LogId)).ConfigureAwait(false);
                }
                return true;
            }
            catch (System.Exception exc) when (!exc.IsCritical() && !(exc is System.OperationCanceledException))
            {
                Log.Error("WriteAsync() failed.", exc);
                return false;
            }
        }

        private List<UserActionLogWriterContext> GetMessages(IEnumerable<IChangeTrackingRowController> rows)
        {
            // Every row gets the same user object in one call. Null rows and rows in Normal status
            // are skipped. ToList materialises all messages so that failures in producing them
            // happen before any writing.
            IUser user = _userService.CurrentUser;
            return rows
                .Where(row => row != null && row.RowStatus != RowStatus.Normal)
                .SelectMany(row => row.GetListChangeMessages(user))
                .ToList();
        }
    }
}
