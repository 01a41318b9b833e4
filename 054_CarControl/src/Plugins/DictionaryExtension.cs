/*
 * Insert-or-replace helpers for dictionaries: a key that is absent is added, and a key that is
 * present gets its value overwritten.
 */
using Dalledor;
using System.Collections.Generic;

namespace CarControl.Plugins
{
    public static class DictionaryExtension
    {
        /// <summary>
        /// For a Dictionary&lt;long, string&gt;, overload resolution picks this overload over the
        /// generic one; both behave alike.
        /// </summary>
        public static void AddOrModify(this Dictionary<long, string> keyValues, long key, string value)
        {
            if (!keyValues.ContainsKey(key))
            {
                keyValues.Add(key, value);
            }
            else
            {
                keyValues[key] = value;
            }
        }

        /// <summary>
        /// A null key throws from ContainsKey, because Dictionary rejects null keys.
        /// </summary>
        public static void AddOrModify<TKey, TValue>(this Dictionary<TKey, TValue> dictionary, TKey key, TValue value)
        {
            if (!dictionary.ContainsKey(key))
                dictionary.Add(key, value);
            else
                dictionary[key] = value;
        }
    }
}
