/*
 * Writes values into a MemoryStorage tree that MemoryStorageReader can read back. Attributes go
 * into the current node, and each parameter becomes a new child node, named after it, that holds
 * one attribute. Child nodes are attached as soon as BeginChildObject runs, so EndChildObject has
 * nothing to do.
 */
using System;

namespace Dalledor.Storage
{
    using Dalledor.Framework;

    /// <summary>
    /// A <see cref="IObjectStorageWriter" /> with the underlying store based on a <see cref="MemoryStorage" />.
    /// </summary>
    public sealed class MemoryStorageWriter : IObjectStorageWriter
    {
        private readonly MemoryStorage _storage;

        /// <summary>
        /// Initializes an instance of the <see cref="MemoryStorageWriter" /> class.
        /// </summary>
        /// <param name="storage">The underlying memory storage.</param>
        /// <exception cref="ArgumentNullException"><paramref name="storage" /> is a null reference.</exception>
        public MemoryStorageWriter([NotNull] MemoryStorage storage)
        {
            Verify.Argument.IsNotNull(storage, "storage");
            _storage = storage;
        }

        /// <inheritdoc />
        public IObjectStorageWriter BeginChildObject(string name)
        {
            // The child is appended rather than looked up, so beginning the same name twice adds
            // two children, and lookups by name find the first one.
            return new MemoryStorageWriter(_storage.CreateChildStorage(name));
        }

        /// <inheritdoc />
        public void EndChildObject(IObjectStorageWriter writer)
        {
        }

        /// <inheritdoc />
        public void WriteAttribute<T>(string name, T? data) where T : struct
        {
            // Uses Dictionary.Add, so writing an attribute name twice throws. A null nullable
            // boxes to null, which the reader returns as the type's default value.
            _storage.AddAttributeValue(name, data);
        }

        /// <inheritdoc />
        public void WriteAttribute<T>(string name, T data)
        {
            _storage.AddAttributeValue(name, data);
        }

        /// <inheritdoc />
        public void WriteParameter<T>(string name, T? data) where T : struct
        {
            // Shorthand for the "Value" attribute: WriteParameter("Width", 5) adds child "Width"
            // holding Value = 5, read back with ReadParameter<int>("Width", "Value").
            WriteParameter<T>(name, "Value", data);
        }

        /// <inheritdoc />
        public void WriteParameter<T>(string name, T data)
        {
            WriteParameter<T>(name, "Value", data);
        }

        /// <inheritdoc />
        public void WriteParameter<T>(string name, string attribute, T? data) where T : struct
        {
            // The child writer is dropped without a call to EndChildObject, which does no harm
            // because that method is empty.
            BeginChildObject(name).WriteAttribute<T>(attribute, data);
        }

        /// <inheritdoc />
        public void WriteParameter<T>(string name, string attribute, T data)
        {
            BeginChildObject(name).WriteAttribute<T>(attribute, data);
        }

        /// <inheritdoc />
        public void WriteAttribute(string name, object data)
        {
            _storage.AddAttributeValue(name, data);
        }

        /// <inheritdoc />
        public void WriteParameter(string name, object data)
        {
            WriteParameter(name, "Value", data);
        }

        /// <inheritdoc />
        public void WriteParameter(string name, string attribute, object data)
        {
            BeginChildObject(name).WriteAttribute(attribute, data);
        }
    }
}
