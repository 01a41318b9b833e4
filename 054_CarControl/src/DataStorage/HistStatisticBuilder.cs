/*
 * Counts how often each integer in a closed range occurs, with one slot per value, and tracks the
 * slot with the highest count. The constructor sizes and labels the slots; AddElem then updates
 * one slot and the running maximum.
 */
using Dalledor;

namespace CarControl.DataStorage
{
    public sealed class HistStatisticBuilder
    {
        public struct HistValue
        {
            public HistValue(int value, int count)
            {
                Value = value;
                Count = count;
            }

            public int Value { get; set; }
            public int Count { get; set; }
        }

        public HistStatisticBuilder(int minValue, int maxValue)
        {
            // Swapped bounds are reordered, so (5, 3) gives the same histogram as (3, 5).
            if (minValue <= maxValue)
            {
                MinValue = minValue;
                MaxValue = maxValue;
            }
            else
            {
                MinValue = maxValue;
                MaxValue = minValue;
            }

            // Both ends are included: for 3..5 the count is 3, with slots for 3, 4 and 5.
            var count = MaxValue - MinValue + 1;
            Hist = new HistValue[count];

            for (var i = 0; i < Hist.Length; i++)
            {
                Hist[i] = new HistValue(MinValue + i, 0);
            }

            // An empty histogram reports MinValue with count zero as its peak.
            MaxHistElem = new HistValue(MinValue, 0);
        }


        public HistValue[] Hist { get; }

        public int MinValue { get; }

        public int MaxValue { get; }

        public HistValue MaxHistElem { get; private set; }


        public void AddElem(int value)
        {
            Verify.Argument.IsInRange(MinValue, value, MaxValue, nameof(value));

            var index = value - MinValue;
            // Hist is an array, so this increments the stored struct in place; for value 4 and
            // MinValue 3 it updates Hist[1].
            Hist[index].Count++;
            // The comparison is strict, so on a tie the value that reached the count first stays
            // the maximum.
            if (MaxHistElem.Count < Hist[index].Count)
            {
                MaxHistElem = new HistValue(Hist[index].Value, Hist[index].Count);
            }
        }
    }
}
