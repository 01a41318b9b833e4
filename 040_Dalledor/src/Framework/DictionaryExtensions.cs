/*
 * Lookup helpers for read-only dictionaries that return a fallback instead of using an out
 * parameter: default(TValue), a given value, or one produced by a factory.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace Dalledor.Framework;

public static class DictionaryExtensions
{
    public static TValue? TryGetValue<TKey, TValue>(this IReadOnlyDictionary<TKey, TValue> dictionary, TKey key)
        where TKey : notnull
    {
        if (dictionary.TryGetValue(key, out var value))
            return value;

        // A missing key and a key stored with the default value give the same result.
        return default;
    }

    public static TValue TryGetValue<TKey, TValue>(this IReadOnlyDictionary<TKey, TValue> dictionary, TKey key, TValue defaultVaue)
        where TKey : notnull
    {
        if (dictionary.TryGetValue(key, out var value))
            return value;

        return defaultVaue;
    }

    public static TValue TryGetValue<TKey, TValue>(this IReadOnlyDictionary<TKey, TValue> dictionary, TKey key, Func<TValue> getDefaultVaue)
        where TKey : notnull
    {
        // The factory is checked even when the key exists, but it is only called on a miss.
        Verify.Argument.IsNotNull(getDefaultVaue, nameof(getDefaultVaue));

        if (dictionary.TryGetValue(key, out var value))
            return value;

        return getDefaultVaue();
    }
}
