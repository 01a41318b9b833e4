/*
 * Collects extra field values for a vehicle registration log record, keyed by field id, and
 * freezes them into a read-only snapshot. Write stores either a fixed string or a delegate that
 * takes a writer context. A null value removes the field, and a later write to the same id
 * replaces the earlier one. Once Freeze has run, Write is rejected by the IsFrozen state check.
 * Null is a shared writer that ignores every write.
 */
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using Dalledor.Verify;

namespace CarControl.DataStorage
{
    public class VehicleRegistrationLogFieldsWriter : IVehicleRegistrationLogFieldsWriter
    {
        public static IVehicleRegistrationLogFieldsWriter Null { get; } = new NullExtraFieldsWriter();

        /// <summary>
        /// A concurrent dictionary lets writers on several threads add or remove fields without
        /// outside locking.
        /// </summary>
        private readonly ConcurrentDictionary<long, ICollectedFieldValue> _values;
        /// <summary>
        /// Declared volatile so that a freeze made on one thread is seen by Write checks on other
        /// threads.
        /// </summary>
        private volatile bool _isFrozen;

        public VehicleRegistrationLogFieldsWriter()
        {
            _values = new ConcurrentDictionary<long, ICollectedFieldValue>();
        }

        public bool IsFrozen
        {
            get { return _isFrozen; }
        }

        public IVehicleRegistrationLogFieldValues Freeze()
        {
            _isFrozen = true;
            // Copies the current values into a new list. The order follows dictionary enumeration,
            // not write order, and each call to Freeze makes a fresh snapshot.
            var collection = new List<ICollectedFieldValue>(_values.Count);
            foreach (var pair in _values)
            {
                collection.Add(pair.Value);
            }
            return new VehicleRegistrationLogFieldValues(collection);
        }

        /// <summary>
        /// For example, Write(5, "A") followed by Write(5, null) leaves nothing stored for id 5.
        /// </summary>
        public void Write(long fieldId, string value)
        {
            State.IsFalse(IsFrozen, "Writer is frozen.");

            if (value != null)
            {
                _values[fieldId] = new CollectedFieldValue(fieldId, value);
            }
            else
            {
                // ReSharper disable once RedundantAssignment
                ICollectedFieldValue removed;
                _values.TryRemove(fieldId, out removed);
            }
        }

        /// <summary>
        /// The delegate is stored in a GeneratedFieldValue and is not called here. A null delegate
        /// removes the field, just as a null string does.
        /// </summary>
        public void Write(long fieldId, Func<IVehicleRegistrationLogFieldsWriterContext, string> value)
        {
            State.IsFalse(IsFrozen, "Writer is frozen.");

            if (value != null)
            {
                _values[fieldId] = new GeneratedFieldValue(fieldId, value);
            }
            else
            {
                // ReSharper disable once RedundantAssignment
                ICollectedFieldValue removed;
                _values.TryRemove(fieldId, out removed);
            }
        }

        private sealed class VehicleRegistrationLogFieldValues : IVehicleRegistrationLogFieldValues
        {
            private readonly IReadOnlyList<ICollectedFieldValue> _fieldValues;

            public VehicleRegistrationLogFieldValues(IReadOnlyList<ICollectedFieldValue> fieldValues)
            {
                _fieldValues = fieldValues;
            }

            public int Count
            {
                get { return _fieldValues.Count; }
            }

            public IEnumerator<ICollectedFieldValue> GetEnumerator()
            {
                return _fieldValues.GetEnumerator();
            }

            IEnumerator IEnumerable.GetEnumerator()
            {
                return _fieldValues.GetEnumerator();
            }
        }

        /// <summary>
        /// Write calls are discarded, and IsFrozen is always false. This type has no Freeze method.
        /// </summary>
        private sealed class NullExtraFieldsWriter : IVehicleRegistrationLogFieldsWriter
        {
            public bool IsFrozen
            {
                get { return false; }
            }

            public void Write(long fieldId, string value)
            {
            }

            public void Write(long fieldId, Func<IVehicleRegistrationLogFieldsWriterContext, string> getValue)
            {
            }
        }
    }
}
