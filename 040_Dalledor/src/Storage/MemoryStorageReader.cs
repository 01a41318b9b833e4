using System;
using System.Collections.Generic;
using System.Linq;

namespace Dalledor.Storage
{
    /// <summary>
    /// A <see cref="IObjectStorageReader" /> with the underlying store based on a <see cref="MemoryStorage" />.
    /// </summary>
    public sealed class MemoryStorageReader : IObjectStorageReader
    {
        private readonly MemoryStorage _storage;

        /// <summary>
        /// Initializes an instance of the <see cref="MemoryStorageReader" /> class.
        /// </summary>
        /// <param name="storage">The underlying memory storage.</param>
        /// <exception cref="ArgumentNullException"><paramref name="storage" /> is a null reference.</exception>
        public MemoryStorageReader(MemoryStorage storage)
        {
            // Only this class checks null with a direct throw. The writer uses Verify.Argument.
            _storage = storage ?? throw new ArgumentNullException("storage");
        }

        /// <inheritdoc />
        public string Name
        {
            get { return _storage.Name; }
        }

        /// <inheritdoc />
        public IObjectStorageReader GetChildStorage(string name)
        {
            // Throws InvalidOperationException from MemoryStorage when no child has this name.
            return new MemoryStorageReader(_storage.GetChildStorage(name));
        }

        /// <inheritdoc />
        public IObjectStorageReader TryGetChildStorage(string name)
        {
            MemoryStorage storage = _storage.TryGetChildStorage(name);
            return storage != null ? new MemoryStorageReader(storage) : null;
        }

        /// <inheritdoc />
        public bool ChildStorageExists(string name)
        {
            return _storage.TryGetChildStorage(name) != null;
        }

        /// <inheritdoc />
        public IEnumerable<IObjectStorageReader> GetChildStorages()
        {
            // Lazy: each enumeration wraps the children that exist at that moment. Adding a child
            // while enumerating makes the list enumerator throw.
            return _storage.ChildStorages.Select(ms => new MemoryStorageReader(ms));
        }

        /// <inheritdoc />
        public IEnumerable<string> GetAttributes()
        {
            // This is the dictionary's live key collection, not a copy. It reflects later writes
            // and cannot be enumerated while attributes change.
            return _storage.Attributes;
        }

        /// <summary>
        /// Gets a value of the object cast to the specified type.
        /// </summary>
        /// <typeparam name="T">An object value type.</typeparam>
        /// <param name="value">The object value.</param>
        /// <returns>An cast value.</returns>
        private static T GetValueHelper<T>(object value)
        {
            return (T) GetValueHelper(typeof (T), value);
        }

        /// <summary>
        /// Gets a value of the object converted to the specified type.
        /// </summary>
        /// <param name="type">The value type, or <see langword="null" /> to take the value as it is.</param>
        /// <param name="value">The object value.</param>
        /// <returns>A converted value.</returns>
        private static object GetValueHelper(Type type, object value)
        {
            // Conversion is tried in order: null gives the type's default, a value already of the
            // type is returned, string is produced by ToString, and anything else goes through
            // Convert.ChangeType, which throws on failure. For example, a stored int 42 reads as
            // "42" for string and as 42L for long.
            return value == null
                       ? (type != null && type.IsValueType ? Activator.CreateInstance(type) : null)
                       : type == null || type.IsInstanceOfType(value)
                             ? value
                             : type == typeof (string)
                                   ? value.ToString()
                                   : Convert.ChangeType(value, type);
        }

        /// <summary>
        /// Tries to get a value of the object cast to the specified type.
        /// </summary>
        /// <typeparam name="T">An object value type.</typeparam>
        /// <param name="value">The object value.</param>
        /// <param name="result">An cast value.</param>
        /// <returns><see langword="true" /> if the value is cast; otherwise, <see langword="false" />.</returns>
        private static bool GetValueHelper<T>(object value, out T result)
        {
            // A stored null reports false here, while the throwing helper returns default(T) for
            // it.
            if (value == null)
            {
                result = default(T);
                return false;
            }

            if (value is T)
            {
                result = (T) value;
                return true;
            }

            if (typeof(T) == typeof (string))
            {
                result = (T) (object) (value.ToString());
                return true;
            }

            // Any exception from ChangeType, including invalid cast, bad format or overflow,
            // becomes false. For example, a stored 300 read as byte returns false.
            try
            {
                result = (T) (Convert.ChangeType(value, typeof (T)));
                return true;
            }
            catch
            {
                result = default(T);
                return false;
            }
        }

        /// <inheritdoc />
        public T ReadAttribute<T>(string name)
        {
            // A missing attribute throws KeyNotFoundException from the dictionary.
            return GetValueHelper<T>(_storage.GetAttributeValue(name));
        }

        /// <inheritdoc />
        public bool TryReadAttribute<T>(string name, out T value)
        {
            object result;

            if (_storage.TryGetAttributeValue(name, out result) == false)
            {
                value = default(T);
                return false;
            }

            return GetValueHelper(result, out value);
        }

        /// <inheritdoc />
        public T ReadParameter<T>(string name, string attribute)
        {
            // A missing child throws from GetChildStorage before the attribute is read.
            IObjectStorageReader store = GetChildStorage(name);
            return store.ReadAttribute<T>(attribute);
        }

        /// <inheritdoc />
        public bool TryReadParameter<T>(string name, string attribute, out T value)
        {
            // A missing child gives false with default(T), the same as a missing attribute.
            IObjectStorageReader store = TryGetChildStorage(name);

            if (store == null)
            {
                value = default(T);
                return false;
            }

            return store.TryReadAttribute(attribute, out value);
        }

        /// <inheritdoc />
        public object ReadAttribute(Type type, string name)
        {
            return GetValueHelper(type, _storage.GetAttributeValue(name));
        }

        /// <inheritdoc />
        public bool TryReadAttribute(Type type, string name, out object value)
        {
            return TryReadAttribute<object>(name, out value);
        }

        /// <inheritdoc />
        public object ReadParameter(Type type, string name, string attribute)
        {
            return ReadParameter<object>(name, attribute);
        }

        /// <inheritdoc />
        public bool TryReadParameter(Type type, string name, string attribute, out object value)
        {
            return TryReadParameter<object>(name, attribute, out value);
        }
    }
}
