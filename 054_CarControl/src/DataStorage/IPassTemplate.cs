/*
 * A named template for passes: a total count, an optional allowed period and schedules.
 */
using System.Collections.Generic;

namespace CarControl.DataStorage
{
    public interface IPassTemplate : IIdentifiable<long>
    {
        string DisplayName{ get; }

        int TotalCount { get; }
        
        int? AllowedPeriod { get; }

        IReadOnlyList<ISchedule> Schedules { get; }
    }
}
