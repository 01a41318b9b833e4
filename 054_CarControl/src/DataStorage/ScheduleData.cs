/*
 * Describes when a pass schedule is active: optional absolute date bounds, optional time-of-day
 * bounds, per-weekday flags plus WorkDay and DayOff flags. ScheduleData is an immutable copy made
 * from an ISchedule, either verbatim or, through CreateData, with its date window replaced by one
 * starting now. ScheduleModification carries optional replacement values for each of these fields.
 */
using System;

namespace CarControl.DataStorage
{
    public sealed class ScheduleData
    {
        /// <summary>
        /// When allowPeriod is given it overrides the schedule's own BeginTime and EndTime with a
        /// window from DateTime.Now lasting allowPeriod seconds; for example 3600 gives now to one
        /// hour later. Time-of-day and day flags are copied unchanged either way, and a null
        /// schedule fails on first access.
        /// </summary>
        public static ScheduleData CreateData(ISchedule schedule, int? allowPeriod = null)
        {
            var beginTime = schedule.BeginTime;
            var endTime = schedule.EndTime;

            if (allowPeriod.HasValue)
            {
                var now = DateTime.Now;
                var allowDuration = TimeSpan.FromSeconds(allowPeriod.Value);

                beginTime = now;
                endTime = now + allowDuration;
            }

            return new ScheduleData(
                beginTime,
                endTime,
                schedule.BeginTimeOfDay,
                schedule.EndTimeOfDay,
                schedule.Mon,
                schedule.Tue,
                schedule.Wed,
                schedule.Thu,
                schedule.Fri,
                schedule.Sat,
                schedule.Sun,
                schedule.WorkDay,
                schedule.DayOff);
        }

        public ScheduleData(
            DateTime? beginTime,
            DateTime? endTime,
            int? beginTimeOfDay,
            int? endTimeOfDay,
            bool mon,
            bool tue,
            bool wed,
            bool thu,
            bool fri,
            bool sat,
            bool sun,
            bool workDay,
            bool dayOff)
        {
            BeginTime = beginTime;
            EndTime = endTime;
            BeginTimeOfDay = beginTimeOfDay;
            EndTimeOfDay = endTimeOfDay;
            Mon = mon;
            Tue = tue;
            Wed = wed;
            Thu = thu;
            Fri = fri;
            Sat = sat;
            Sun = sun;
            WorkDay = workDay;
            DayOff = dayOff;
        }

        /// <summary>
        /// Copies all fields straight from the schedule; unlike CreateData it never changes the
        /// date bounds.
        /// </summary>
        public ScheduleData(ISchedule schedule)
        {
            BeginTime = schedule.BeginTime;
            EndTime = schedule.EndTime;
            BeginTimeOfDay = schedule.BeginTimeOfDay;
            EndTimeOfDay = schedule.EndTimeOfDay;
            Mon = schedule.Mon;
            Tue = schedule.Tue;
            Wed = schedule.Wed;
            Thu = schedule.Thu;
            Fri = schedule.Fri;
            Sat = schedule.Sat;
            Sun = schedule.Sun;
            WorkDay = schedule.WorkDay;
            DayOff = schedule.DayOff;
        }

        /// <summary>
        /// BeginTimeOfDay and EndTimeOfDay are offsets from midnight, which IsValid reads as
        /// milliseconds.
        /// </summary>
        public DateTime? BeginTime { get; }
        public DateTime? EndTime { get; }
        public int? BeginTimeOfDay { get; }
        public int? EndTimeOfDay { get; }
        public bool Mon { get; }
        public bool Tue { get; }
        public bool Wed { get; }
        public bool Thu { get; }
        public bool Fri { get; }
        public bool Sat { get; }
        public bool Sun { get; }
        public bool WorkDay { get; }
        public bool DayOff { get; }

        /// <summary>
        /// Unbounded schedule: no date or time-of-day limits and every flag true, so IsValid finds
        /// it matching any moment.
        /// </summary>
        public static readonly ScheduleData DefaultScheduleData = new ScheduleData(
            null,
            null,
            null,
            null,
            true,
            true,
            true,
            true,
            true,
            true,
            true,
            true,
            true);
    }

    /// <summary>
    /// Every property is nullable, letting a caller set only the fields it wants to change and
    /// leave the rest null.
    /// </summary>
    public sealed class ScheduleModification
    {
        public DateTime? NewBeginTime { get; set; }

        public DateTime? NewEndTime { get; set; }

        public int? NewBeginTimeOfDay { get; set; }

        public int? NewEndTimeOfDay { get; set; }

        public bool? NewMon { get; set; }

        public bool? NewTue { get; set; }

        public bool? NewWed { get; set; }

        public bool? NewThu { get; set; }

        public bool? NewFri { get; set; }

        public bool? NewSat { get; set; }

        public bool? NewSun { get; set; }

        public bool? NewWorkDay { get; set; }

        public bool? NewDayOff { get; set; }
    }
}
