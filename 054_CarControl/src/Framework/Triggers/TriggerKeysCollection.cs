using System;
using System.Collections.Generic;
using Dalledor.Verify;

namespace CarControl.Framework.Triggers
{
    /// <summary>
    /// Коллекция ключей.
    /// </summary>
    public sealed class TriggerKeysCollection : ITriggerKeysCollection
    {
        /// <summary>
        /// Пустая коллекция.
        /// </summary>
        public static ITriggerKeysCollection Empty { get; } = new EmptyTriggerKeysCollection();

        /// <summary>
        /// Создает ключи по переданной коллекции.
        /// </summary>
        /// <param name="keys">Коллекция ключей.</param>
        /// <returns>Ключи.</returns>
        public static ITriggerKeysCollection FromKeys(IReadOnlyList<ITriggerKeyDefinition> keys)
        {
            // Null or empty input always gives the shared Empty instance rather than a new object.
            if ((keys == null) || (keys.Count == 0))
            {
                return Empty;
            }

            return new TriggerKeysCollection(keys);
        }

        /// <summary>
        /// Словарь ключей.
        /// </summary>
        private readonly Dictionary<string, ITriggerKeyDefinition> _keys;

        /// <summary>
        /// Инициализирует новый экземпляр класса.
        /// </summary>
        /// <param name="keys">Коллекция ключей.</param>
        private TriggerKeysCollection(IReadOnlyList<ITriggerKeyDefinition> keys)
        {
            // The check can only fail for a direct call, since FromKeys already filters out null.
            Argument.IsNotNull(keys, "keys");

            _keys = new Dictionary<string, ITriggerKeyDefinition>(keys.Count);
            foreach (var key in keys)
            {
                // Dictionary.Add throws ArgumentException on a duplicate Id and
                // ArgumentNullException on a null Id, so the ids in the list must be unique and
                // non-null.
                _keys.Add(key.Id, key);
            }
        }

        /// <summary>
        /// Определение ключа по идентификатору.
        /// </summary>
        /// <param name="id">Идентификатор ключа.</param>
        /// <returns>Определение ключа.</returns>
        public ITriggerKeyDefinition this[string id]
        {
            get
            {
                ITriggerKeyDefinition keyDefinition;
                // A missing id gives null instead of throwing. A null id still throws
                // ArgumentNullException from TryGetValue.
                _keys.TryGetValue(id, out keyDefinition);
                return keyDefinition;
            }
        }

        /// <summary>
        /// Количество элементов в коллекции.
        /// </summary>
        public int Count
        {
            get { return _keys.Count; }
        }

        #region Nested classes.

        #region Implement IEnumerable.

        /// <summary>
        /// Возвращает энумератор.
        /// </summary>
        /// <returns>Энумератор.</returns>
        public IEnumerator<ITriggerKeyDefinition> GetEnumerator()
        {
            // Enumeration goes over the dictionary values, so the order is not guaranteed to match
            // the input list order.
            return _keys.Values.GetEnumerator();
        }

        /// <summary>
        /// Возвращает энумератор
        /// </summary>
        /// <returns>Энумератор</returns>
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return _keys.Values.GetEnumerator();
        }

        #endregion

        /// <summary>
        /// Пустая коллекция ключей триггеров.
        /// </summary>
        private sealed class EmptyTriggerKeysCollection : ITriggerKeysCollection
        {
            /// <summary>
            /// Определение ключа по идентификатору.
            /// </summary>
            /// <param name="id">Идентификатор ключа.</param>
            /// <returns>Определение ключа.</returns>
            public ITriggerKeyDefinition this[string id]
            {
                // This matches the indexer of the full collection: a lookup with no match gives
                // null.
                get { return null; }
            }

            /// <summary>
            /// Количество элементов в коллекции.
            /// </summary>
            public int Count
            {
                get { return 0; }
            }

            #region Implement IEnumerable.

            /// <summary>
            /// Возвращает пустой энумератор.
            /// </summary>
            /// <returns>Пустой энумератор.</returns>
            public IEnumerator<ITriggerKeyDefinition> GetEnumerator()
            {
                // Iterators yield nothing, so a foreach over Empty runs zero times instead of
                // failing.
                yield break;
            }

            /// <summary>
            /// Возвращает пустой энумератор.
            /// </summary>
            /// <returns>Пустой энумератор.</returns>
            System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
            {
                yield break;
            }

            #endregion
        }

        #endregion
    }
}
