/*
 * Immutable snapshot of a pass template's name, usage limit, allowed period and schedules, built
 * from an IPassTemplate or directly.
 */
using System;
using System.Collections.Generic;
using Dalledor;

namespace CarControl.DataStorage
{
    public class PassTemplateData
    {
        /// <summary>
        /// Copies each schedule through ScheduleData.CreateData without an allowed period, so
        /// stored date bounds are kept as they are; a null template fails on its first member
        /// access.
        /// </summary>
        public static PassTemplateData CreateData(IPassTemplate passTemplate)
        {
            var schedules = new List<ScheduleData>(passTemplate.Schedules.Count);

            for (var i = 0; i < passTemplate.Schedules.Count; i++)
            {
                schedules.Add(ScheduleData.CreateData(passTemplate.Schedules[i]));
            }

            return new PassTemplateData(passTemplate.DisplayName, passTemplate.TotalCount, passTemplate.AllowedPeriod, schedules);
        }

        public PassTemplateData(string displayName, int totalCount, int? allowedPeriod, IReadOnlyList<ScheduleData> schedules = null)
        {
            Verify.Argument.IsNotNull(displayName, nameof(displayName));

            DisplayName = displayName;
            TotalCount = totalCount;
            AllowedPeriod = allowedPeriod;
            Schedules = schedules;
        }

        public string DisplayName { get; }
        public int TotalCount { get; }
        public int? AllowedPeriod { get; }
        [CanBeNull]
        public IReadOnlyList<ScheduleData> Schedules { get; }

        /// <summary>
        /// Fallback template: empty name, a limit of int.MaxValue, no allowed period and one
        /// schedule that covers every day and time.
        /// </summary>
        public static readonly PassTemplateData DefaultPassTemplate = new PassTemplateData(
            string.Empty, 
            int.MaxValue, 
            null, 
            Array.AsReadOnly(new []{ScheduleData.DefaultScheduleData}));
    }
}
