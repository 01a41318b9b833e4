/*
 * Describes a pass: its flags, total count, optional schedules, comment and balance. It can be
 * built from explicit values or copied from an existing IPass. CreateForTemplate derives it from
 * an IPassTemplate, turning each template schedule into a ScheduleData.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Dalledor;

namespace CarControl.DataStorage
{
    public sealed class PassData
    {
        public PassFlags Flags { get; }

        public int TotalCount { get; }

        [CanBeNull]
        public IReadOnlyList<ScheduleData> Schedules { get; }

        [CanBeNull]
        public string Comment { get; }

        public decimal Balance { get; }

        /// <summary>
        /// Schedules and comment may be null, and balance defaults to zero.
        /// </summary>
        public PassData(PassFlags flags, int totalCount, IReadOnlyList<ScheduleData> schedules = null,
            string comment = null, decimal balance = 0m)
        {
            Flags = flags;
            TotalCount = totalCount;
            Schedules = schedules;
            Comment = comment;
            Balance = balance;
        }

        /// <summary>
        /// Copies each schedule into a new list of ScheduleData, so pass and pass.Schedules must
        /// not be null.
        /// </summary>
        public PassData(IPass pass)
        {
            Flags = pass.Flags;
            TotalCount = pass.TotalCount;
            Comment = pass.Comment;
            Balance = pass.Balance;
            Schedules = pass.Schedules.Select(x => new ScheduleData(x)).ToList();
        }

        /// <summary>
        /// Builds pass data with PassFlags.None, the template's total count, a null comment and a
        /// zero balance.
        /// </summary>
        public static PassData CreateForTemplate(IPassTemplate template)
        {
            var allowedPeriod = template.AllowedPeriod;
            Range<DateTime>? range = null;
            // AllowedPeriod is read in seconds from the current local time: for 3600, the range
            // runs from now to one hour later.
            if (allowedPeriod.HasValue)
            {
                var dateTimeNow = DateTime.Now;
                var timeSpan = TimeSpan.FromSeconds(allowedPeriod.Value);
                range = new Range<DateTime>(dateTimeNow, dateTimeNow + timeSpan);
            }

            var schedules = new List<ScheduleData>(template.Schedules.Count);
            foreach (var schedule in template.Schedules)
            {
                DateTime? beginTime;
                DateTime? endTime;
                // When a period exists, it overrides the begin and end of every schedule.
                // Time-of-day and weekday settings are still copied from the template.
                if (range.HasValue)
                {
                    beginTime = range.Value.Minimum;
                    endTime = range.Value.Maximum;
                }
                else
                {
                    beginTime = schedule.BeginTime;
                    endTime = schedule.EndTime;
                }

                var scheduleData = new ScheduleData(
                        beginTime, endTime, schedule.BeginTimeOfDay, schedule.EndTimeOfDay,
                        schedule.Mon, schedule.Tue, schedule.Wed, schedule.Thu, schedule.Fri,
                        schedule.Sat, schedule.Sun, schedule.WorkDay, schedule.DayOff);
                schedules.Add(scheduleData);
            }

            return new PassData(PassFlags.None, template.TotalCount, schedules);
        }
    }
}
