/*
 * Criteria for querying user action log entries by id, time range, message, log id, user and a
 * user to exclude. Every criterion is optional and can still be changed through its setter after
 * construction.
 */
using System;
using CarControl.Framework;

namespace CarControl.DataStorage
{
    public sealed class UserActionLogFilter : IFilter
    {
        public UserActionLogFilter(long? id = null, Range<DateTime>? dateTimeRange = null, string message = null, long? logId = null,
            IUser user = null, IUser exceptUser = null)
        {
            Id = id;
            DateTimeRange = dateTimeRange;
            Message = message;
            LogId = logId;
            User = user;
            ExceptUser = exceptUser;
        }

        public long? Id { get; set; }

        public Range<DateTime>? DateTimeRange { get; set; }

        public string Message { get; set; }
        public IUser User { get; set; }

        public IUser ExceptUser { get; set; }

        public long? LogId { get; set; }
    }
}
