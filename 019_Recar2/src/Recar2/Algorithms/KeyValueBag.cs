/*
 * Stores text key/value settings with keys matched regardless of case, and returns a value by key.
 * A missing required key throws FormatException, and a missing optional key returns null.
 */
using Dalledor.Primitives;
using Dalledor.Verify;
using System;
using System.Collections.Generic;
using System.Globalization;

namespace Recar2.Algorithms
{
    /// <summary>
    /// Словарь значений.
    /// </summary>
    internal sealed class KeyValueBag
    {
        private readonly IReadOnlyDictionary<string, string> _dictionary;

        /// <summary>
        /// Инициализирует экземпляр типа <see cref="KeyValueBag"/>.
        /// </summary>
        public KeyValueBag(IEnumerable<KeyValuePair<string, string>> keyValuePairs)
        {
            // With ordinal case-insensitive keys, 'Key' and 'KEY' are one entry, so Add throws
            // ArgumentException on such a repeat just as on an exact duplicate.
            var dictionary = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            foreach (var item in keyValuePairs)
            {
                dictionary.Add(item.Key, item.Value);
            }
            _dictionary = dictionary;
        }

        /// <summary>
        /// Значение по ключу.
        /// </summary>
        /// <param name="key">Ключ.</param>
        /// <param name="optional">Не является обязательным.</param>
        /// <returns>Значение.</returns>
        public string this[string key, bool optional = false] =>
            GetValue(key, optional);

        private string GetValue(string key, bool optional = false)
        {
            Argument.IsNotNull(key, nameof(key));

            string value;
            // On a miss TryGetValue leaves value null, and that null is what an optional lookup
            // returns.
            if (!_dictionary.TryGetValue(key, out value) && !optional)
            {
                throw new FormatException(string.Format(CultureInfo.InvariantCulture,
                    "Не найден ключ '{0}'.", key));
            }

            return value;
        }
    }
}
