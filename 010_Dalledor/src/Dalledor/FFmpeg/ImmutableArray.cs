/*
 * Copy-on-write helpers that return a new array instead of changing the one given, treating null
 * the same as empty.
 */
using System;

namespace Dalledor.FFmpeg
{
    internal static class ImmutableArray
    {
        /// <summary>
        /// A null or empty input yields a one-element array; otherwise the item goes at the end of
        /// a copy one longer.
        /// </summary>
        public static T[] Add<T>(T[] a, T item)
        {
            if (a == null || a.Length == 0)
                return new[] { item };

            var result = new T[a.Length + 1];
            Array.Copy(a, result, a.Length);
            result[result.Length - 1] = item;
            return result;
        }

        /// <summary>
        /// Only the first match is removed. When nothing matches, the same array is returned, and
        /// removing the sole element returns null rather than an empty array.
        /// </summary>
        public static T[] Remove<T>(T[] a, T item)
        {
            if (a == null || a.Length == 0)
                return a;

            var index = Array.IndexOf(a, item);

            if (index < 0)
                return a;

            if (a.Length == 1)
                return null;

            var result = new T[a.Length - 1];
            // Copies the part before the index, then shifts the rest down one; removing b from [a,
            // b, c] gives rem 1 and puts c at index 1.
            if (index > 0)
            {
                Array.Copy(a, result, index);
            }
            var rem = a.Length - index - 1;
            if (rem > 0)
            {
                Array.Copy(a, index + 1, result, index, rem);
            }

            return result;
        }
    }
}
