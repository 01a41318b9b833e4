/*
 * Typed property bag for intermediate processing results, keyed by a name plus the static type
 * argument used when the value was added. A value is found again only by asking with the same name
 * and the same T, so a base type or interface does not match. Overloads without a name use the
 * type's full name, which gives each type one default slot.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Dalledor.Verify;

namespace Recar2.Algorithms
{
    public sealed class IntermediateAlgorithmData : IIntermediateAlgorithmData
    {
        /// <summary>
        /// Composite key, so the same name stored under two different types gives two separate
        /// entries.
        /// </summary>
        private readonly struct Key : IEquatable<Key>
        {
            public Key(string name, Type type)
            {
                Name = name;
                Type = type;
            }


            public string Name { get; }


            public Type Type { get; }


            public bool Equals(Key other)
                => string.Equals(Name, other.Name) && Type == other.Type;


            public override bool Equals(object obj)
            {
                if (obj is null)
                    return false;

                return obj is Key key && Equals(key);
            }


            public override int GetHashCode()
                => (Name != null ? Name.GetHashCode() : 0) * 397 ^ (Type != null ? Type.GetHashCode() : 0);


            public override string ToString()
                => Name;
        }


        private readonly Dictionary<Key, object> _dictionary = new Dictionary<Key, object>();


        public void Add<T>(string name, T value)
        {
            // Dictionary.Add throws on a repeated name and type pair instead of overwriting it.
            _dictionary.Add(new Key(name, typeof(T)), value);
        }


        public void Add<T>(T value)
            => Add(typeof(T).FullName, value);


        public T TryGet<T>()
            => TryGet<T>(typeof(T).FullName);


        public T TryGet<T>(string name)
        {
            // A missing entry yields default(T), which is null or zero, with no exception, while
            // Get below throws instead.
            return _dictionary.TryGetValue(new Key(name, typeof(T)), out object dataValue)
                ? (T)dataValue
                : default;
        }


        public T Get<T>()
            => Get<T>(typeof(T).FullName);


        public T Get<T>(string name)
        {
            Argument.IsNeitherNullNorEmpty(name, nameof(name));

            if (!_dictionary.TryGetValue(new Key(name, typeof(T)), out object dataValue))
            {
                throw new ArgumentException($"Unknown data '{name}'.", nameof(name));
            }

            return (T)dataValue;
        }


        public IDictionary<string, object> GetAll()
            => _dictionary.ToDictionary(v => v.Key.Name, v => v.Value);
    }
}
