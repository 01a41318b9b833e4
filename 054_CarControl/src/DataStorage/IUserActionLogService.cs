using CarControl.Events;
using System;

namespace CarControl.DataStorage
{
	/// <summary>
/// Сервис для работы с логом действий пользователя.
/// </summary>
public interface IUserActionLogService : 
	IWriteableRepository<IUserActionLogRecord, UserActionLogFilter, Order<UserActionLogEntryField>, UserActionLogData>, 
	IDeletableRepository<IUserActionLogRecord, UserActionLogFilter>
{
/// <summary>
/// История действий пользователей изменилась.
/// </summary>
event EventHandler<UserActionLogRecordAddedEventArgs> UserActionLogRecordAdded;

/// <summary>
/// Returns the timestamp range of log entries matching the filter. The async form also accepts a
/// cancellation token.
/// </summary>
Range<System.DateTime> GetTimestampRange(UserActionLogFilter filter);

System.Threading.Tasks.Task<Range<DateTime>> GetTimestampRangeAsync(UserActionLogFilter filter, System.Threading.CancellationToken cancellationToken);
}
}
