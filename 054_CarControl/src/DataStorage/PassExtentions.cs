/*
 * Decides whether a vehicle pass is usable at a given moment and searches pass collections for the
 * first usable one. IsValid first checks the pass's usage count against its limit, then walks its
 * schedules and accepts the pass as soon as one schedule covers the timestamp by date range, time
 * of day and weekday. The overload without a timestamp supplies DateTime.Now, and both
 * TryFindValidPass overloads go through it, so their answers depend on the local clock at call
 * time. GetPassCount totals the passes across several vehicle records.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CarControl.Framework;
using Dalledor;

namespace CarControl.DataStorage
{
    public static class PassExtentions
    {
        /// <summary>
        /// Evaluates against the local current time; use the overload taking a timestamp to check
        /// any other moment.
        /// </summary>
        public static bool IsValid(this IPass pass, bool afterPassageValidation = true)
        {
            return pass.IsValid(DateTime.Now, afterPassageValidation);
        }

        /// <summary>
        /// Returns true only if the count check passes and at least one schedule matches, so a pass
        /// with null or no schedules is never valid. Example with TotalCount 3 and CurrentCount 3:
        /// valid when afterPassageValidation is true (3 &lt;= 3), invalid when false (3 &lt; 3
        /// fails).
        /// </summary>
        public static bool IsValid(this IPass pass, DateTime timestamp, bool afterPassageValidation = true)
        {
            Verify.Argument.IsNotNull(pass, nameof(pass));

            var targetTimestamp = timestamp;

            //Для случая, если включена подтверждение прохода после проезда(afterPassageValidation = true), то проход ТС является действительным 
            //также и после того, как он был совершен, что проверяется условием CurrentCount <= TotalCount.
            //В случае, если подтверждение прохода после проезда не требуется, проверка осуществляеться перед проездом, т.е. очередное ТС будет
            //заезжать на территорию только при условии, что текущее количество разрешенных проходов не совпадает с максимально возможным разрешенным количеством
            //(CurrentCount < TotalCount)
            if ((afterPassageValidation && pass.CurrentCount <= pass.TotalCount) || (!afterPassageValidation && pass.CurrentCount < pass.TotalCount))
            {
                // Schedules are tried in list order and the first one that fully matches ends the
                // search with true; a schedule failing any check just moves on to the next.
                var schedules = pass.Schedules;

                if (schedules != null && schedules.Count > 0)
                {
                    foreach (var schedule in schedules)
                    {
                        // Absolute date bounds are inclusive and a null bound is open, so a
                        // schedule with neither BeginTime nor EndTime covers every date.
                        if (schedule.BeginTime == null || schedule.BeginTime <= targetTimestamp)
                        {
                            if (schedule.EndTime == null || targetTimestamp <= schedule.EndTime)
                            {
                                // Time-of-day bounds are milliseconds since midnight compared with
                                // the timestamp's TimeOfDay; for example BeginTimeOfDay 28800000
                                // is 08:00, so 07:59 is rejected and 08:00 accepted.
                                if (schedule.BeginTimeOfDay != null)
                                {
                                    if (TimeSpan.FromMilliseconds(schedule.BeginTimeOfDay.Value) > targetTimestamp.TimeOfDay)
                                    {
                                        continue;
                                    }
                                }

                                if (schedule.EndTimeOfDay != null)
                                {
                                    // The end bound is inclusive too: with EndTimeOfDay 64800000
                                    // (18:00) a timestamp at 18:00:00 passes but 18:00:01 does
                                    // not.
                                    if (targetTimestamp.TimeOfDay > TimeSpan.FromMilliseconds(schedule.EndTimeOfDay.Value))
                                    {
                                        continue;
                                    }
                                }

                                // After the time checks, the flag for the timestamp's weekday
                                // decides; a false flag breaks out of the switch and the loop
                                // continues with the next schedule.
                                switch (targetTimestamp.DayOfWeek)
                                {
                                    case DayOfWeek.Monday:
                                        if (schedule.Mon)
                                        {
                                            return true;
                                        }

                                        break;
                                    case DayOfWeek.Tuesday:
                                        if (schedule.Tue)
                                        {
                                            return true;
                                        }

                                        break;
                                    case DayOfWeek.Wednesday:
                                        if (schedule.Wed)
                                        {
                                            return true;
                                        }

                                        break;
                                    case DayOfWeek.Thursday:
                                        if (schedule.Thu)
                                        {
                                            return true;
                                        }

                                        break;
                                    case DayOfWeek.Friday:
                                        if (schedule.Fri)
                                        {
                                            return true;
                                        }

                                        break;
                                    case DayOfWeek.Saturday:
                                        if (schedule.Sat)
                                        {
                                            return true;
                                        }

                                        break;
                                    case DayOfWeek.Sunday:
                                        if (schedule.Sun)
                                        {
                                            return true;
                                        }

                                        break;
                                }
                            }
                        }
                    }
                }
            }

            // Reached when the count limit is exceeded, there are no schedules, or no schedule
            // matched.
            return false;
        }

        /// <summary>
        /// Returns the first pass in list order that is valid right now with after-passage
        /// validation, or null when none is or the list is empty.
        /// </summary>
        [CanBeNull]
        public static IPass TryFindValidPass(this IReadOnlyList<IPass> passes)
        {
            Verify.Argument.IsNotNull(passes, nameof(passes));

            if (passes.Count > 0)
            {
                foreach (var pass in passes)
                {
                    if (pass.IsValid())
                    {
                        return pass;
                    }
                }
            }

            return null;
        }

        [CanBeNull]
        public static IPass TryFindValidPass(this IReadOnlyList<IVehicleDataRecord> vehicleDataRecords)
        {
            Verify.Argument.IsNotNull(vehicleDataRecords, nameof(vehicleDataRecords));
      
            // Records are scanned by ascending DatabaseId, so the lowest-id record holding a valid
            // pass wins regardless of the list's own order; records with null or empty Passes are
            // skipped.
            foreach (var vehicleDataRecord in vehicleDataRecords.OrderBy(x => x.DatabaseId))
            {
                var passes = vehicleDataRecord.Passes;

                if (passes != null && passes.Count > 0)
                {
                    var pass = passes.TryFindValidPass();

                    if (pass != null)
                    {
                        return pass;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Получить общее количество проходов по ТС из нескольких записей в БД
        /// </summary>
        public static int GetPassCount(this IReadOnlyList<IVehicleDataRecord> vehicleDataRecords)
        {
            Verify.Argument.IsNotNull(vehicleDataRecords, nameof(vehicleDataRecords));

            var passCount = 0;

            // Sums Passes.Count over all records; the result is 0 for an empty list.
            foreach (var vehicleDataRecord in vehicleDataRecords.OrderBy(x => x.DatabaseId))
            {
                passCount += vehicleDataRecord.Passes.Count;
            }

            return passCount;
        }
    }
}
