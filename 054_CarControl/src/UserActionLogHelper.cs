/*
 * Finds the user behind the latest user-action log entry for a vehicle registration log record,
 * either synchronously or asynchronously. The instance constructor stores the given service in a
 * static field that both static lookups read. A helper must therefore be constructed before either
 * lookup is called, and each new instance replaces the service for all callers.
 */
using CarControl.DataStorage;
using Dalledor.Verify;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace CarControl
{
    /// <summary>
    /// Helper class that provides aditional functionality for records of VehicleRegistrationLogRecord.
    /// </summary>
    /// <remarks>
    /// This class provides such additional methods as GetChangedRecordUser.
    /// </remarks>
    public class UserActionLogHelper
    {
        /// <summary>
        /// Static but set from the instance constructor; null until the first instance exists.
        /// </summary>
        static IUserActionLogService _userActionLogService;

        public static IUser GetChangedRecordUser(IVehicleRegistrationLogRecord record)
        {
            var filter = new UserActionLogFilter { LogId = record.Id };
            // Entries for this record's Id are sorted newest first and limited to one, so the
            // result is the most recent entry, if there is one.
            var userActionLogRecord = _userActionLogService.FetchRecords(filter, order: Order.By(UserActionLogEntryField.TimeStamp, SortDirection.Descending), window: RequestWindow.One);
            // Returns null when no entry matches or when the matching entry has no user.
            return userActionLogRecord.FirstOrDefault()?.User;
        }

        public static async Task<IUser> GetChangedRecordUserAsync(IVehicleRegistrationLogRecord record, CancellationToken cancellationToken)
        {
            var filter = new UserActionLogFilter { LogId = record.Id };
            // ConfigureAwait(false) lets the continuation run without returning to the caller's
            // synchronization context.
            var userActionLogRecord = await _userActionLogService.FetchRecordsAsync(filter, order: Order.By(UserActionLogEntryField.TimeStamp, SortDirection.Descending), window: RequestWindow.One, cancellationToken).ConfigureAwait(false);
            return userActionLogRecord.FirstOrDefault()?.User;
        }

        public UserActionLogHelper(IUserActionLogService userLogServiceRepository)
        {
            Argument.IsNotNull(userLogServiceRepository, "userLogServiceRepository");

            _userActionLogService = userLogServiceRepository;
        }
    }
}
