/*
 * A pass issued for a vehicle data record: total and current counts, flags, schedules, a balance
 * and a comment, plus the user and time of creation.
 */
using System;
using System.Collections.Generic;

namespace CarControl.DataStorage
{
    public interface IPass : IIdentifiable<long>
    {
        int TotalCount { get; }

        int CurrentCount { get; }

        PassFlags Flags { get; }

        long RecordId { get; }

        IVehicleDataRecord Record { get; }

        IUser CreatedBy { get; }

        DateTime CreatedOn { get; }

        IReadOnlyList<ISchedule> Schedules { get; }

        string Comment { get; }

        decimal Balance { get; }
    }
}
