/*
 * Aggregates hourly plate counts into a day. NumPlatesStatisticHour holds entry, exit and
 * undefined-passage counts for one hour, and NumPlatesStatisticDay sums them over the list it is
 * given. The totals are computed once, in the constructor.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Dalledor;

namespace CarControl.DataStorage
{
    public sealed class NumPlatesStatisticDay
    {
        public NumPlatesStatisticDay(DateTime date,
            IReadOnlyList<NumPlatesStatisticHour> numPlatesListStatisticHour)
        {
            // The list must not be null; an empty list gives zero for every total.
            Verify.Argument.IsNotNull(numPlatesListStatisticHour, nameof(numPlatesListStatisticHour));
            
            Date = date;
            NumPlatesListStatisticHour = numPlatesListStatisticHour;
            NumEntryPlates = numPlatesListStatisticHour.Sum(x => x.NumEntryPlates);
            NumExitPlates = numPlatesListStatisticHour.Sum(x => x.NumExitPlates);
             NumUndefinedPassagePlates = numPlatesListStatisticHour.Sum(x => x.NumUndefinedPassagePlates);
            // The overall total adds the three kinds: hours of (2,1,0) and (3,0,1) give 5 entries,
            // 1 exit, 1 undefined and a NumPlates of 7.
            NumPlates = NumEntryPlates + NumExitPlates + NumUndefinedPassagePlates;
        }

        public DateTime Date { get; }
        public int NumPlates { get; }
        public int NumExitPlates { get; }
        public int NumEntryPlates { get; }
        public int NumUndefinedPassagePlates { get; }

        public IReadOnlyList<NumPlatesStatisticHour> NumPlatesListStatisticHour { get; }
    }

    public struct NumPlatesStatisticHour
    {
        public NumPlatesStatisticHour(DateTime date, int numEntryPlates, int numExitPlates, int numUndefinedPassagePlates)
        {
            Date = date;
            NumEntryPlates = numEntryPlates;
            NumExitPlates = numExitPlates;
            NumUndefinedPassagePlates = numUndefinedPassagePlates;
        }

        public DateTime Date { get; }
        public int NumEntryPlates { get; }
        public int NumExitPlates { get; }
        public int NumUndefinedPassagePlates { get; }
    }
}
