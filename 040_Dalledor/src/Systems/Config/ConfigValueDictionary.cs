/*
 * Persists a dictionary or a sequence as numbered entries in a PropertyBag. ConfigValueDictionary
 * writes each pair as a nested DictionaryPair under "KeyValuePair0", "KeyValuePair1" and so on,
 * plus a "Size" count. ConfigValueList writes items as "i0", "i1" and so on, plus "size". On load,
 * each reads its count first and treats -1 as nothing stored. Both classes are marked obsolete
 * because the storage handles dictionaries and lists itself.
 */
using System;
using System.Collections.Generic;

namespace Dalledor.Systems.Config
{
    /// <summary>
    /// Словарь.
    /// </summary>
    /// <typeparam name="TKey">Ключ.</typeparam>
    /// <typeparam name="TValue">Значение.</typeparam>
    [Obsolete("Storage supports Dicionary<TKey, TValue> internally.")]
    public sealed class ConfigValueDictionary<TKey, TValue> : IConfigurationValue
    {
        /// <summary>
        /// One key/value pair saved as its own PropertyBag with "Key" and "Value" entries, so the
        /// outer SaveState can nest it under a numbered name.
        /// </summary>
        private class DictionaryPair<Tkey, Tvalue> : IConfigurationValue
        {
            public Tkey Key { get; set; }
            public Tvalue Value { get; set; }

            public DictionaryPair() { }
            public DictionaryPair(Tkey key, Tvalue value)
            {
                Key = key;
                Value = value;
            }
            public DictionaryPair(PropertyBag propertyBag)
            {
                LoadState(propertyBag);
            }

            public void SaveState(PropertyBag propertyBag)
            {
                propertyBag.SetValue("Key", Key);
                propertyBag.SetValue("Value", Value);
            }
            public void LoadState(PropertyBag propertyBag)
            {
                // default(Tkey) and default(Tvalue) are passed as the fallbacks for missing
                // entries.
                Key = propertyBag.GetValue("Key", default(Tkey));
                Value = propertyBag.GetValue("Value", default(Tvalue));
            }
        }

        /// <summary>
        /// Конструктор.
        /// </summary>
        /// <param name="pb">PropertyBag с сохранённым состоянием.</param>
        public ConfigValueDictionary(PropertyBag pb)
        {
            Dictionary = new Dictionary<TKey, TValue>();

            LoadState(pb);
        }
        /// <summary>
        /// Конструктор.
        /// </summary>
        public ConfigValueDictionary () { }
        /// <summary>
        /// Конструктор.
        /// </summary>
        /// <param name="list">Словарь</param>
        public ConfigValueDictionary(IDictionary<TKey, TValue> list) { Dictionary = list; }

        /// <summary>
        /// Список.
        /// </summary>
        public IDictionary<TKey, TValue> Dictionary { get; private set; }

        /// <summary>
        /// Сохранение состяния списка.
        /// </summary>
        /// <param name="propertyBag">Состояние.</param>
        public void SaveState(PropertyBag propertyBag)
        {
            Verify.Argument.IsNotNull(propertyBag, "propertyBag");

            // A null dictionary writes no entries and no "Size".
            if (Dictionary != null)
            {
                int i = 0;
                foreach (var pair in Dictionary)
                    propertyBag.SetValue("KeyValuePair" + (i++), new DictionaryPair<TKey, TValue>() { Key = pair.Key, Value = pair.Value });
                propertyBag.SetValue("Size", i);
            }
        }
        /// <summary>
        /// Загрузка состояния списка.
        /// </summary>
        /// <param name="propertyBag">Состояние.</param>
        public void LoadState(PropertyBag propertyBag)
        {
            Verify.Argument.IsNotNull(propertyBag, "propertyBag");
            
            // Always replaces the dictionary, so loading never merges with earlier contents.
            Dictionary = new Dictionary<TKey, TValue>();
            
            int count = propertyBag.GetValue("Size", -1);
            if (count == -1) return;
            for (int i = 0; i < count; ++i)
            {
                var pair = propertyBag.GetValue<DictionaryPair<TKey, TValue>>("KeyValuePair" + i, new DictionaryPair<TKey, TValue>());
                // Add throws if two stored pairs share a key.
                Dictionary.Add(pair.Key, pair.Value);
            }
        }
    }


    /// <summary>
    /// Список.
    /// </summary>
    /// <typeparam name="T">Значение.</typeparam>
    [Obsolete("Storage supports List<T> internally.")]
    public sealed class ConfigValueList<T> : IConfigurationValue
    {
        /// <summary>
        /// Конструктор.
        /// </summary>
        /// <param name="pb">State.</param>
        public ConfigValueList(PropertyBag pb)
        {
            // Starting from an empty array means a stored size of -1 leaves List empty instead of
            // null.
            List = new T[0];

            LoadState(pb);
        }
        /// <summary>
        /// Конструктор.
        /// </summary>
        public ConfigValueList() {}
        /// <summary>
        /// Конструктор.
        /// </summary>
        /// <param name="list">Значение.</param>
        public ConfigValueList(IEnumerable<T> list) { List = list; }

        /// <summary>
        /// Список.
        /// </summary>
        public IEnumerable<T> List { get; private set; }

        /// <summary>
        /// Сохранение состяния списка.
        /// </summary>
        /// <param name="propertyBag">Состояние.</param>
        public void SaveState(PropertyBag propertyBag)
        {
            Verify.Argument.IsNotNull(propertyBag, "propertyBag");

            int i = 0;
            if (List != null)
                foreach (T o in List)
                    propertyBag.SetValue("i" + (i++), o);
            // "size" is written even for a null or empty list, unlike the dictionary's "Size".
            propertyBag.SetValue("size", i);
        }

        /// <summary>
        /// Загрузка состояния списка.
        /// </summary>
        /// <param name="propertyBag">Состояние.</param>
        public void LoadState(PropertyBag propertyBag)
        {
            Verify.Argument.IsNotNull(propertyBag, "propertyBag");

            // The key is lowercase "size" here but "Size" in the dictionary, so the two stored
            // formats are not interchangeable.
            int size = propertyBag.GetValue("size", -1);
            if (size == -1)
                return;
            T[] l = new T[size];
            int k = 0;
            // The current List items serve as per-index defaults. Items beyond size are
            // dropped.
            if (List != null)
                foreach (T def in List)
                {
                    if (k >= size)
                        break;
                    T v;
                    // A non-null current item is the fallback for index k. For example, with List
                    // = {7, 8} and a stored size of 3, i0 is read with default 7 and i1 with 8,
                    // then i2 with default(T) in the loop below.
                    if (def != null)
                        v = propertyBag.GetValue("i" + k, def);
                    else
                    {
                        v = def;
                        // Without a usable default, any exception from the read, including a
                        // failed cast to T, is swallowed, and v keeps the null default.
                        try
                        {
                            v = (T)propertyBag.GetValue("i" + k, v);
                        }
                        catch
                        {
                        }
                    }
                    l[k++] = v;
                }
            // Indices past the old list length are read with default(T), so the list can grow even
            // when there is no template item for an index.
            while (k < size)
            {
                l[k] = propertyBag.GetValue("i" + k, default(T));
                ++k;
            }
            // List is swapped in only at the end, so an exception from an earlier read leaves the
            // previous list in place.
            List = l;
        }
    }
}
