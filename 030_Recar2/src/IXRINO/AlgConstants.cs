/*
 * Precomputes cosine and sine tables for whole-degree angles 0 through 179 in the static
 * constructor, for code that projects object shapes along each direction.
 */
using System;

namespace Recar2.IXRINO
{
    internal static class AlgConstants
    {
        public static readonly double[] VT1;
        public static readonly double[] VT2;

        static AlgConstants()
        {
            VT1 = new double[180];
            VT2 = new double[180];

            for (int i = 0; i < 180; i++)
            {
                VT1[i] = Math.Cos(0.017453292519943295 * i);
                VT2[i] = Math.Sin(0.017453292519943295 * i);
            }
        }
    }
}
