/*
 * Static helpers for analysing one-dimensional gradient profiles. FindMinimums finds the low
 * points of a profile, Square scores the band between two of them, and GetMarks drops overlapping
 * weaker bands. The comparer and MaxIndex rank bands by score, and GetCrossingPixels measures how
 * many rows two bands share. Contrast stretches a short buffer into bytes, and Average takes the
 * mean of a byte run.
 */
namespace Dalledor.Ocr.PlateLocalization
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Dalledor.IPL.Collections;
    using Extremum = Recar2.Algorithms.Extremum;

    static class PlaHelper
    {
        /// <summary>
        /// Reports interior local minima only, so rows 0 and Length-1 are never returned. On a flat
        /// bottom the edge rows are reported and its interior is not: for 5,3,3,3,5 rows 1 and 3
        /// are returned, and for 5,3,3,5 rows 1 and 2.
        /// </summary>
        public static Extremum[] FindMinimums(double[] column)
        {
            if (column.Length < 2)
            {
                return new Extremum[0];
            }
            List<Extremum> resultList = new List<Extremum>(column.Length);
            double X0 = column[0];
            double X1 = column[1];

            for (int y = 1; y < column.Length - 1; y++)
            {
                double X2 = column[y + 1];
                if ((X1 <= X0 && X1 < X2) || (X1 < X0 && X1 <= X2))
                {
                    resultList.Add(new Extremum(y, 0, 0));
                }

                X0 = X1;
                X1 = X2;
            }

            return resultList.ToArray();
        }

        /// <summary>
        /// Counts the rows shared by two inclusive ranges Min1..Min2. For example, 10..20 and
        /// 15..30 give 20 - 15 + 1 = 6, and disjoint ranges give 0.
        /// </summary>
        public static int GetCrossingPixels(Extremum m1, Extremum m2)
        {
            int minMin = Math.Min(m1.Min2, m2.Min2);
            int maxMin = Math.Max(m1.Min1, m2.Min1);

            return Math.Max(minMin - maxMin + 1, 0);
        }

        /// <summary>
        /// Orders by Square descending, so Array.Sort puts the strongest bands first.
        /// </summary>
        public sealed class DecSortBySquareComparer : IComparer<Extremum>
        {
            int IComparer<Extremum>.Compare(Extremum min1, Extremum min2)
            {
                if (min1.Square < min2.Square)
                {
                    return 1;
                }

                if (min1.Square > min2.Square)
                {
                    return -1;
                }

                return 0;
            }
        }

        /// <summary>
        /// Expects entries in ascending Min1 order, as FindMinimums produces. Each nonzero entry is
        /// compared with the following entries that start before its Min2. Of two overlapping
        /// bands, the one with the smaller Square is marked false, and equal squares keep both. An
        /// entry already marked false still suppresses weaker later ones.
        /// </summary>
        public static bool[] GetMarks(Extremum[] mins)
        {
            int length = mins.Length;
            bool[] result = new bool[length];
            for (int j = 0; j < result.Length; j++)
            {
                result[j] = true;
            }

            for (int i = 0; i < mins.Length - 1; i++)
            {
                Extremum min = mins[i];
                if (min.IsZero)
                {
                    result[i] = false;
                    continue;
                }

                int j = i + 1;
                while (j < length && mins[j].Min1 < min.Min2)
                {
                    Extremum curMin = mins[j];

                    if (curMin.IsZero)
                    {
                        j++;
                        continue;
                    }

                    if (curMin.Square < min.Square)
                    {
                        result[j] = false;
                    }
                    else if (curMin.Square != min.Square)
                    {
                        result[i] = false;
                    }

                    j++;
                }
            }

            return result;
        }

        /// <summary>
        /// Returns the mean height of the interior samples above the chord from (y1, column[y1]) to
        /// (y2, column[y2]). For samples 10, 40, 10 the chord lies flat at 10 and the result is 30.
        /// Adjacent or reversed rows give 0.
        /// </summary>
        public static double Square(double[] column, int y1, int y2)
        {
            double area = 0;
            if (y2 - y1 <= 1)
            {
                return area;
            }

            var k = (column[y2] - column[y1]) / (y2 - y1);
            var b = column[y1] - y1 * k;

            for (int i = y1 + 1; i < y2; i++)
            {
                area += column[i] - (i * k + b);
            }

            return area / (y2 - y1 - 1);
        }

        /// <summary>
        /// Returns the index of the first largest key, or -1 for an empty array; later equal keys
        /// do not replace it.
        /// </summary>
        public static int MaxIndex<T, R>(this T[] source, Func<T, R> selector)
            where R : IComparable
        {
            if (!source.Any())
            {
                return -1;
            }

            int result = 0;
            var max = selector(source.First());

            int i = 0;
            foreach (var el in source)
            {
                var current = selector(el);
                if (current.CompareTo(max) == 1)
                {
                    max = current;
                    result = i;
                }

                i++;
            }

            return result;
        }

        /// <summary>
        /// Maps min..max linearly onto 0..255, rounds and clamps. Example: min 10, max 110, input
        /// 60 gives 128. The caller must ensure max &gt; min, and output must hold at least
        /// input.Count elements.
        /// </summary>
        public static unsafe void Contrast(
            int min,
            int max,
            EffectiveArray<short> input,
            EffectiveArray<byte> output)
        {
            double v = max - min;
            fixed (short* data = input.Data)
            {
                fixed (byte* outputData = output.Data)
                {
                    short* source = data;
                    short* sourceEnd = source + input.Count;
                    byte* target = outputData;
                    while (source < sourceEnd)
                    {
                        // Adding 0.5 before the int cast rounds non-negative results; negative
                        // results are clamped to 0 on the next line.
                        int value = (int)(0.5 + 255 * (*(source++) - min) / v);
                        *(target++) = (byte)(value >= 0 ? value > 255 ? 255 : value : 0);
                    }
                }
            }
        }

        /// <summary>
        /// Returns the mean of count bytes starting at start. The long total avoids overflow, and
        /// count 0 yields NaN.
        /// </summary>
        public static double Average(this byte[] array, int start, int count)
        {
            long total = 0;
            for (int i = 0; i < count; i++)
            {
                total += array[start++];
            }

            return ((double)total) / count;
        }
    }
}
