/*
 * Set of requested changes to a pass template: new scalar values, schedules to add, per-id
 * schedule changes and ids of schedules to remove.
 */
using System.Collections.Generic;

namespace CarControl.DataStorage
{
    public sealed class PassTemplateModification
    {
        public string NewDisplayName { get; set; }

        public int? NewTotalCount { get; set; }

        public PassTemplateAllowedPeriodModification NewAllowedPeriodModification { get; set; }

        public IReadOnlyList<ScheduleData> NewSchedules { get; set; }

        public IReadOnlyDictionary<long, ScheduleModification> ModificationSchedules { get; set; }

        public IReadOnlyList<long> RemovedScheduleIds { get; set; }
    }
}
