/*
 * Helpers for the plate search. Extremum records a row span between two profile minima together
 * with a bump score. The static methods score a span against its chord, order and overlap spans,
 * thin out overlapping spans within one strip, and stretch gradient values into bytes. SetMarks
 * and the comparer work on the same per-strip Extremum arrays that the localization pass fills.
 */
using System.Collections.Generic;
using Dalledor.IPL.Collections;

namespace Recar2.Algorithms
{
    /// <summary>
    /// Min1 and Min2 are the first and last rows of a span and Square is its score. A value with
    /// both rows 0, such as Zero, stands for no candidate whatever its Square.
    /// </summary>
    internal struct Extremum
    {
        public static readonly Extremum Zero;

        public readonly int Min1;
        public readonly int Min2;
        public readonly double Square;

        public bool IsZero => Min1 == 0 && Min2 == 0;

        public Extremum(int min1, int min2, double square) : this()
        {
            Min1 = min1;
            Min2 = min2;
            Square = square;
        }

        public Extremum(Extremum extremum, double square) : this(extremum.Min1, extremum.Min2, square)
        {
        }

        public override string ToString()
            => IsZero ? "Zero" : $"[{Min1}...{Min2}], square={Square:0.00}";

        public bool Equals(Extremum other)
            => Min1 == other.Min1 && Min2 == other.Min2 && Square.Equals(other.Square);

        public override bool Equals(object obj)
        {
            if (obj == null)
                return false;
            return obj.GetType() == typeof(Extremum) && Equals((Extremum)obj);
        }

        public override int GetHashCode()
            => ((Min1 * 397) ^ Min2) * 397 ^ Square.GetHashCode();
    }

    internal static class PlaHelper
    {
        public sealed class DecSortBySquareComparer : IComparer<Extremum>
        {
            /// <summary>
            /// Orders by Square descending, so sorting puts the strongest spans first; equal
            /// squares compare as 0.
            /// </summary>
            int IComparer<Extremum>.Compare(Extremum min1, Extremum min2)
            {
                if (min1.Square < min2.Square)
                    return 1;

                if (min1.Square > min2.Square)
                    return -1;

                return 0;
            }
        }

        /// <summary>
        /// Counts the rows shared by two inclusive spans, or 0 when they are disjoint: [10..20] and
        /// [15..30] give 20 - 15 + 1 = 6.
        /// </summary>
        public static int GetCrossingPixels(Extremum m1, Extremum m2)
        {
            int diffMin2 = System.Math.Min(m1.Min2, m2.Min2);
            int diffMax1 = System.Math.Max(m1.Min1, m2.Min1);
            return System.Math.Max(diffMin2 - diffMax1 + 1, 0);
        }

        /// <summary>
        /// For each live span, scans the later spans whose start lies before its end and zeroes the
        /// weaker span of each overlapping pair; equal squares keep both. The scan stops at the
        /// first span starting at or past Min2, so it relies on spans being in ascending Min1
        /// order.
        /// </summary>
        public static void SetMarks(EffectiveArray<Extremum> mins)
        {
            int count = mins.Count;
            for (int i = 0; i < mins.Count - 1; i++)
            {
                Extremum extrem_i = mins.Data[i];

                if (extrem_i.IsZero)
                {
                    mins.Data[i] = Extremum.Zero;
                    continue;
                }

                // extrem_i is copied before the scan, so span i keeps eliminating later spans even
                // after it has been zeroed itself.
                int j = i + 1;
                while (j < count && mins.Data[j].Min1 < extrem_i.Min2)
                {
                    Extremum extrem_j = mins.Data[j];

                    if (extrem_j.IsZero)
                    {
                        j++;
                        continue;
                    }

                    if (extrem_j.Square < extrem_i.Square)
                    {
                        mins.Data[j] = Extremum.Zero;
                    }
                    else if (extrem_j.Square != extrem_i.Square)
                    {
                        mins.Data[i] = Extremum.Zero;
                    }

                    j++;
                }
            }
        }

        /// <summary>
        /// Mean height of the interior samples above the straight line from column[y1] to
        /// column[y2]; a span with no interior row scores 0. Example: values 0,3,5,6,4 at rows 0..4
        /// give chord values 1,2,3 and differences 2,3,3, so the score is 8/3 ≈ 2.67.
        /// </summary>
        public static double Square(double[] column, int y1, int y2)
        {
            double square = 0d;
            if (y2 - y1 <= 1)
                return square;

            double k = (column[y2] - column[y1]) / (y2 - y1);
            double b = column[y1] - y1 * k;

            for (int i = y1 + 1; i < y2; i++)
                square += column[i] - (i * k + b);

            return square / (y2 - y1 - 1);
        }

        /// <summary>
        /// Maps min..max linearly onto 0..255 with rounding and clamps values outside that range;
        /// output must hold at least input.Count bytes. Example: min 10, max 110 and value 60 give
        /// (int)(0.5 + 127.5) = 128.
        /// </summary>
        public static unsafe void Contrast(int min, int max, EffectiveArray<short> input, EffectiveArray<byte> output)
        {
            double k = max - min;
            fixed (short* i = input.Data)
            fixed (byte* o = output.Data)
            {
                short* pi = i;
                byte* po = o;
                short* end = pi + input.Count;
                while(pi < end)
                {
                    int c = (int)(0.5 + 255 * ((*(pi++)) - min) / k);
                    *(po++) = c < 0 ? (byte)0 : c > 255 ? (byte)255 : (byte)c;
                }
            }
        }

        /// <summary>
        /// Mean of count bytes starting at start; a count of 0 yields NaN.
        /// </summary>
        public static double Average(this byte[] array, int start, int count)
        {
            long sum = 0;
            for (int i = 0; i < count; i++)
                sum += array[start++];
            return sum / (double) count;
        }
    }
}
