/*
 * Holds string-keyed metadata in a concurrent dictionary that callers write to until Freeze is
 * called, after which writes fail the state check and readers get a read-only view. Writing null
 * removes the key instead of storing null, so a stored value is never null.
 */
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Dalledor.Verify;

namespace CarControl
{
    public sealed class MetadataAccessor : IMetadataWriter, IFreezable<IReadOnlyDictionary<string, object>>, IMetadataReader
    {
        /// <summary>
        /// volatile so a Freeze on one thread is seen by writers on other threads.
        /// </summary>
        private volatile bool _isFrozen;
        private readonly ConcurrentDictionary<string, object> _values;

        public MetadataAccessor()
        {
            _values = new ConcurrentDictionary<string, object>();
        }

        public bool IsFrozen
        {
            get
            {
                return _isFrozen;
            }
        }

        public IReadOnlyDictionary<string, object> Freeze()
        {
            _isFrozen = true;
            // The read-only dictionary wraps _values rather than copying it.
            return new ReadOnlyDictionary<string, object>(_values);
        }

        public void WriteData(string key, object data)
        {
            State.IsFalse(IsFrozen, "Context is frozen.");

            // A null value turns into a removal; removing an absent key does nothing.
            if (data != null)
            {
                _values[key] = data;
            }
            else
            {
                object value;
                _values.TryRemove(key, out value);
            }
        }

        public object ReadData(string key)
        {
            // Throws KeyNotFoundException for a missing key, where TryReadData returns false
            // instead.
            return _values[key];
        }

        public bool TryReadData(string key, out object data)
        {
            return _values.TryGetValue(key, out data);
        }
    }
}
