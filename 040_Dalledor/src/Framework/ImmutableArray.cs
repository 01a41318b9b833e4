using System;
using System.Threading;

namespace Dalledor.Framework;

/// <summary>
/// Copy-on-write changes of an array field: the array is never changed in place but replaced
/// (atomically), so readers can keep iterating the array they took.
/// </summary>
public static class ImmutableArray
{
    /// <summary>
    /// Appends <paramref name="item"/>.
    /// </summary>
    public static void Add<T>(ref T[] array, T item)
        where T : class
    {
        T[] original, updated;
        do
        {
            original = Volatile.Read(ref array);
            updated = Append(original, item);
        }
        while (Interlocked.CompareExchange(ref array, updated, original) != original);
    }

    /// <summary>
    /// Appends <paramref name="item"/> unless the same instance is already there.
    /// </summary>
    /// <returns>False when the instance was already in the array.</returns>
    public static bool AddUniqueReference<T>(ref T[] array, T item)
        where T : class
    {
        T[] original, updated;
        do
        {
            original = Volatile.Read(ref array);
            if (IndexOfReference(original, item) >= 0)
            {
                return false;
            }
            updated = Append(original, item);
        }
        while (Interlocked.CompareExchange(ref array, updated, original) != original);
        return true;
    }

    /// <summary>
    /// Removes the first occurrence of the <paramref name="item"/> instance.
    /// </summary>
    /// <returns>False when the instance was not in the array.</returns>
    public static bool Remove<T>(ref T[] array, T item)
        where T : class
    {
        T[] original, updated;
        do
        {
            original = Volatile.Read(ref array);
            var index = IndexOfReference(original, item);
            if (index < 0)
            {
                return false;
            }
            updated = new T[original.Length - 1];
            Array.Copy(original, updated, index);
            Array.Copy(original, index + 1, updated, index, original.Length - index - 1);
        }
        while (Interlocked.CompareExchange(ref array, updated, original) != original);
        return true;
    }

    private static T[] Append<T>(T[] array, T item)
    {
        if (array is null || array.Length == 0)
        {
            return new[] { item };
        }
        var result = new T[array.Length + 1];
        Array.Copy(array, result, array.Length);
        result[array.Length] = item;
        return result;
    }

    private static int IndexOfReference<T>(T[] array, T item)
        where T : class
    {
        if (array is null)
        {
            return -1;
        }
        for (var i = 0; i < array.Length; i++)
        {
            if (ReferenceEquals(array[i], item))
            {
                return i;
            }
        }
        return -1;
    }
}
