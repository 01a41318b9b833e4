using System;
using System.Collections.Generic;

namespace Dalledor.Video {

    /// <summary>
    /// Frame metadata.
    /// </summary>
    public abstract class FrameMetadata {

        /// <summary>
        /// Tries to get specified metadata value.
        /// </summary>
        /// <param name="key">Metadata key.</param>
        /// <param name="value">Value.</param>
        /// <returns>Result of attempt to get metadata value.</returns>
        public abstract bool TryGetValue<T>(FrameMetadataKey key, out T value);

        /// <summary>
        /// Creates metadata object.
        /// </summary>
        /// <param name="source">Source object which produces this metadata.</param>
        /// <exception cref="VerifyArgumentException"><paramref name="source"/> is null.</exception>
        protected FrameMetadata(object source) {
            Verify.Argument.IsNotNull(source, nameof(source));
            Source = source;
        }

        /// <summary>
        /// Source object which produces this metadata.
        /// </summary>
        public object Source { get; }
    }

    /// <summary>
    /// Metadata provider.
    /// </summary>
    public class FrameMetadataProvider {
        /// <summary>
        /// Creates metadata provider.
        /// </summary>
        /// <exception cref="VerifyArgumentException"><paramref name="source"/> is null.</exception> 
        public FrameMetadataProvider(object source) {
            Verify.Argument.IsNotNull(source, nameof(source));
            _instance = new FrameMetadataImpl(source);
        }

        /// <summary>
        /// One instance is reused for every update. Each AutoFill and EndUpdate returns this same
        /// object, so a caller keeping an earlier result sees later changes.
        /// </summary>
        private readonly FrameMetadataImpl _instance;

        /// <summary>
        /// Indicates state of update operator.
        /// </summary>
        public bool IsUpdating { get; private set; }

        /// <summary>
        /// Performs quick update operation with new metadata.
        /// </summary>
        /// <exception cref="VerifyStateException"><see cref="IsUpdating"/> is true.</exception>
        public FrameMetadata AutoFill() {
            Verify.State.IsFalse(IsUpdating, "Metadata is being updated already.");

            // After AutoFill, TryGetValue finds only Timestamp. Other entries stay stored but
            // hidden. IsUpdating is never set here.
            _instance.UnreferenceAll();
            _instance.SetValue(FrameMetadataKey.Timestamp, DateTime.Now);

            return _instance;
        }

        /// <summary>
        /// Initiates update operation.
        /// </summary>
        /// <exception cref="VerifyStateException"><see cref="IsUpdating"/> is true.</exception>
        public void BeginUpdate() {
            Verify.State.IsFalse(IsUpdating, "Metadata is being updated already.");
            IsUpdating = true;
            // Only values set during this update become visible. Stored entries are kept so that a
            // key set again with the same type reuses its entry.
            _instance.UnreferenceAll();
        }

        /// <summary>
        /// Sets or changes specified metadata value.
        /// </summary>
        /// <typeparam name="T">Value type.</typeparam>
        /// <param name="key">Metadata key.</param>
        /// <param name="value">Value.</param>
        /// <exception cref="VerifyStateException"><see cref="IsUpdating"/> is false.</exception>
        public void SetValue<T>(FrameMetadataKey key, T value) {
            Verify.State.IsTrue(IsUpdating, "Metadata is not being updated.");
            _instance.SetValue(key, value);
        }

        /// <summary>
        /// Completes update operation.
        /// </summary>
        /// <exception cref="VerifyStateException"><see cref="IsUpdating"/> is false.</exception>
        /// <returns>Updated frame metadata.</returns>
        public FrameMetadata EndUpdate() {
            Verify.State.IsTrue(IsUpdating, "Metadata is not being updated.");
            IsUpdating = false;
            return _instance;
        }

        /// <summary>
        /// This untyped base lets values of different types share one dictionary and list.
        /// </summary>
        private abstract class MetadataValue {

            protected MetadataValue(FrameMetadataKey key) {
                Key = key;
            }

            public FrameMetadataKey Key { get; }

            public bool IsReferenced { get; set; }
        }

        private sealed class MetadataValue<T> : MetadataValue {

            public MetadataValue(FrameMetadataKey key) : base(key) { }

            public T Value { get; set; }
        }

        /// <summary>
        /// IsReferenced marks the entries readers can see. Unreferenced entries remain until
        /// overwritten or removed.
        /// </summary>
        private sealed class FrameMetadataImpl : FrameMetadata {

            public FrameMetadataImpl(object source) : base(source) {
                _valuesLookup = new Dictionary<FrameMetadataKey, MetadataValue>(FrameMetadataKey.EqualityComparer);
                _values = new List<MetadataValue>();
            }

            private readonly Dictionary<FrameMetadataKey, MetadataValue> _valuesLookup;
            private readonly List<MetadataValue> _values;

            public override bool TryGetValue<T>(FrameMetadataKey key, out T value) {
                MetadataValue f;
                // A hit needs a referenced entry whose stored type is exactly T. For example, a
                // value stored as int returns false for TryGetValue<long> or TryGetValue<object>,
                // and the out value is default.
                if (_valuesLookup.TryGetValue(key, out f) && f.IsReferenced)
                    if (f is MetadataValue<T> metadataValue) {
                        value = metadataValue.Value;
                        return true;
                    }
                value = default(T);
                return false;
            }

            public void SetValue<T>(FrameMetadataKey key, T value) {
                MetadataValue f;
                if (_valuesLookup.TryGetValue(key, out f)) {
                    if (f is MetadataValue<T> metadataValue) {
                        metadataValue.Value = value;
                        metadataValue.IsReferenced = true;
                        return;
                    }

                    // Setting a key with a different type drops the old entry from both
                    // collections, then adds a new one.
                    _valuesLookup.Remove(key);
                    _values.Remove(f);
                }

                AddValue(key, value);
            }

            private void AddValue<T>(FrameMetadataKey key, T value) {
                var metadataValue = new MetadataValue<T>(key);
                metadataValue.Value = value;
                metadataValue.IsReferenced = true;
                _valuesLookup.Add(key, metadataValue);
                _values.Add(metadataValue);
            }

            public void UnreferenceAll() {
                for (int i = 0; i < _values.Count; i++)
                    _values[i].IsReferenced = false;
            }

            public void RemoveUnreferenced() {
                // The loop runs backwards so RemoveAt never shifts indexes that are still to be
                // visited.
                for (int i = _values.Count - 1; i >= 0; i--) {
                    if (!_values[i].IsReferenced) {
                        var value = _values[i];
                        _values.RemoveAt(i);
                        _valuesLookup.Remove(value.Key);
                    }
                }
            }
        }
    }
}
