/*
 * Helpers that return a grown or shrunk copy of an array and leave the input unchanged; when
 * nothing changes, the same array instance comes back.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Dalledor.Diagnostics
{
    internal class ArrayHelpers
    {
        public static T[] AddItemToArray<T>(T[] array, T item)
        {
            // Adding only happens when the item is absent, so no duplicates are created: adding 2
            // to [1,2] returns that same array, while adding 3 gives a new [1,2,3].
            if (Array.IndexOf(array, item) >= 0)
            {
                return array;
            }
            var result = new T[array.Length + 1];
            Array.Copy(array, result, array.Length);
            result[array.Length] = item;
            return result;
        }

        public static T[] RemoveItemFromArray<T>(T[] array, T item)
        {
            if (array.Length == 0)
            {
                return array;
            }

            var comparer = EqualityComparer<T>.Default;

            // Counting every match first lets the result be sized exactly, and all occurrences are
            // removed: [1,2,1] minus 1 counts 2 and yields [2].
            var countToRemove = array.Count(i => comparer.Equals(i, item));
            if (countToRemove == 0)
            {
                return array;
            }

            var result = new T[array.Length - countToRemove];

            var index = 0;
            for (var i = 0; i < array.Length; i++)
            {
                if (!comparer.Equals(array[i], item))
                {
                    result[index++] = array[i];
                }
            }

            return result;
        }
    }
}
