using System;
using System.Collections.Generic;
using System.Linq;

namespace Dalledor.Storage
{
    /// <summary>
    /// A storage that stores data in a memory.
    /// </summary>
    public sealed class MemoryStorage
    {
        /// <summary>
        /// Attribute names are unique because they are dictionary keys. Children are kept in a
        /// list, so names may repeat and insertion order is preserved.
        /// </summary>
        private readonly Dictionary<string, object> _attributes = new Dictionary<string, object>();
        /// <summary>
        /// Each entry pairs the child's name with the child. Lookups by name return the earliest
        /// match.
        /// </summary>
        private readonly List<Tuple<string, MemoryStorage>> _childStorages = new List<Tuple<string, MemoryStorage>>();

        /// <summary>
        /// Initializes an instance of the <see cref="MemoryStorage" /> class.
        /// </summary>
        public MemoryStorage()
        {
            // The root storage has an empty name. Children get the name passed to
            // CreateChildStorage.
            Name = "";
        }

        /// <summary>
        /// Initializes an instance of the <see cref="MemoryStorage"/> class.
        /// </summary>
        /// <param name="name">The storage name.</param>
        private MemoryStorage(string name) : this()
        {
            Name = name;
        }

        /// <summary>
        /// Gets the name of the storage.
        /// </summary>
        internal string Name { get; }

        /// <summary>
        /// Gets a collection of attribute names.
        /// </summary>
        public IEnumerable<string> Attributes => _attributes.Keys;

        /// <summary>
        /// Adds a new attribute.
        /// </summary>
        /// <param name="name">An attribute name.</param>
        /// <param name="value">A value of the attribute.</param>
        internal void AddAttributeValue(string name, object value)
        {
            // Dictionary.Add throws ArgumentException for a name already present and
            // ArgumentNullException for a null name.
            _attributes.Add(name, value);
        }

        /// <summary>
        /// Sets the attribute value.
        /// </summary>
        /// <param name="name">An attribute name.</param>
        /// <param name="value">A value of the attribute.</param>
        internal void SetAttributeValue(string name, object value)
        {
            // Unlike AddAttributeValue, this overwrites an existing value.
            _attributes[name] = value;
        }

        /// <summary>
        /// Gets the attribute value.
        /// </summary>
        /// <param name="name">An attribute name.</param>
        /// <returns>A value of the attribute</returns>
        /// <exception cref="ArgumentException">Attribute does not exist.</exception>
        internal object GetAttributeValue(string name)
        {
            // The indexer throws KeyNotFoundException when the name is absent.
            return _attributes[name];
        }

        /// <summary>
        /// Determines whether the atrribute exists.
        /// </summary>
        /// <param name="name">An attribute name.</param>
        /// <returns><see langword="true" /> if the attribute exists; otherwise, <see langword="false" />.</returns>
        internal bool AttributeExists(string name)
        {
            return _attributes.ContainsKey(name);
        }

        /// <summary>
        /// Tries to get attribute value.
        /// </summary>
        /// <param name="name">An attribute name.</param>
        /// <param name="value">A value of the attribute. <see langword="null" /> if operation failes.</param>
        /// <returns>
        /// <see langword="true" /> if the attribute value is retrieved; otherwise, <see langword="false" />.
        /// </returns>
        internal bool TryGetAttributeValue(string name, out object value)
        {
            return _attributes.TryGetValue(name, out value);
        }

        /// <summary>
        /// Creates a <see cref="MemoryStorage" />.
        /// </summary>
        /// <param name="name">The name of the child storage.</param>
        /// <returns>An instance of the <see cref="MemoryStorage" /> class.</returns>
        internal MemoryStorage CreateChildStorage(string name)
        {
            MemoryStorage childStorage = new MemoryStorage(name);
            // Duplicate names are not rejected. GetChildStorage and TryGetChildStorage then return
            // the first child added under that name.
            _childStorages.Add(new Tuple<string, MemoryStorage>(name, childStorage));

            return childStorage;
        }

        /// <summary>
        /// Gets a child storage with the specified name.
        /// </summary>
        /// <param name="name">The name of the child storage.</param>
        /// <returns>An instance of the <see cref="MemoryStorage" /> class.</returns>
        /// <exception cref="InvalidOperationException">The specified child storage does not exist.</exception>
        internal MemoryStorage GetChildStorage(string name)
        {
            // First throws InvalidOperationException when no child has this name.
            return _childStorages.First(p => p.Item1 == name).Item2;
        }
        
        /// <summary>
        /// Tries to get a child storage with the specified name.
        /// </summary>
        /// <param name="name">The name of the child storage.</param>
        /// <returns>An instance of the <see cref="MemoryStorage" /> class.
        /// <see langword="null" /> if no child object with the specified name exists.</returns>
        internal MemoryStorage TryGetChildStorage(string name)
        {
            // Returns null when no child matches. With duplicate names, the earliest child wins.
            return _childStorages.FirstOrDefault(p => p.Item1 == name)?.Item2;
        }

        /// <summary>
        /// Gets a collection of child storages.
        /// </summary>
        internal IEnumerable<MemoryStorage> ChildStorages => _childStorages.Select(p => p.Item2);

        /// <summary>
        /// Clears all attributes and values.
        /// </summary>
        internal void ClearAttributes()
        {
            _attributes.Clear();
        }

        /// <summary>
        /// Clears all parameters.
        /// </summary>
        internal void ClearParameters()
        {
            // Removes whole subtrees. Readers and writers already created for those children keep
            // pointing at the detached storages.
            _childStorages.Clear();
        }

        /// <summary>
        /// Clears parameters and attributes.
        /// </summary>
        public void Clear()
        {
            ClearAttributes();
            ClearParameters();
        }
    }
}
