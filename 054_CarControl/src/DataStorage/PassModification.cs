/*
 * Collects requested changes to a pass, with every property starting null. Schedule changes are
 * split into schedules to add, changes keyed by schedule id, and ids to remove.
 */
using System.Collections.Generic;

namespace CarControl.DataStorage
{
    public sealed class PassModification
    {
        public int? NewTotalCount { get; set; } = null;
        public PassFlags? NewFlags { get; set; } = null;
        public string NewComment { get; set; } = null;
        public IReadOnlyList<ScheduleData> NewSchedules { get; set; } = null;
        public IReadOnlyDictionary<long, ScheduleModification> ModificationSchedules { get; set; } = null;
        public IReadOnlyList<long> RemovedScheduleIds { get; set; } = null;
        public decimal? NewBalance { get; set; } = null;
        public int? NewCurrentCount { get; set; } = null;
    }
}
