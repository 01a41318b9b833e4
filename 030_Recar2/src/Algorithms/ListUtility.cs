/*
 * Concatenates two read-only lists, treating null like empty. When only one has items, that list
 * itself is returned without copying; when both do, a new array holds list1's items followed by
 * list2's; when neither does, Preallocated<T>.EmptyArray is returned.
 */
using Dalledor.Framework;

namespace Recar2.Algorithms;

internal static class ListUtility
{
    public static IReadOnlyList<T> Merge<T>(IReadOnlyList<T> list1, IReadOnlyList<T> list2)
    {
        bool hasList1 = list1 is { Count: > 0 };
        bool hasList2 = list2 is { Count: > 0 };

        if (hasList1)
        {
            if (hasList2)
            {
                int list1Size = list1.Count;
                int list2Size = list2.Count;

                var itemsArray = new T[list1Size + list2Size];
                for (int i = 0; i < list1Size; i++)
                {
                    itemsArray[i] = list1[i];
                }

                for (int i = 0; i < list2Size; i++)
                {
                    itemsArray[i + list1Size] = list2[i];
                }

                return itemsArray;
            }

            return list1;
        }

        return hasList2 ? list2 : Preallocated<T>.EmptyArray;
    }
}
