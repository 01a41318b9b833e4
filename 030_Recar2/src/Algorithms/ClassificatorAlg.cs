/*
 * Picks a class from a model's output scores: the index of the highest score, or a miss when no
 * score is positive, optionally translated through a mapping list.
 */
using System.Collections.Generic;

namespace Recar2.Algorithms
{
    internal static class ClassificatorAlg
    {
        public static int GetClass(double[] output)
        {
            int outIndex = 0;
            double max = output[outIndex];
            for (int i = 1; i < output.Length; i++)
            {
                if (output[i] > max)
                {
                    max = output[i];
                    outIndex = i;
                }
            }
            // Returns -1 when the best score is 0, negative or NaN; ties keep the lowest index,
            // since only a strictly larger score replaces max.
            if (!(max > 0d))
            {
                return -1;
            }
            return outIndex;
        }

        public static T GetClass<T>(double[] output, IReadOnlyList<T> mapping, T defaultClass = default(T))
        {
            int index = GetClass(output);
            if (index < 0)
            {
                return defaultClass;
            }
            return mapping[index];
        }
    }
}
