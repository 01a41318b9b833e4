/*
 * Carries a packet's stream and serial plus typed values addressed by keys. A key's slot is
 * created when first set and kept afterwards; resetting only clears it, so a container can be
 * reused without reallocating. Copying transfers the stream, the serial and each value that is
 * set.
 */
using System;
using System.Collections.Generic;

namespace Dalledor.FFmpeg
{
    public sealed class PacketInfoContainer : IPacketInfo
    {
        public IInputMediaStream Stream { get; set; }

        public int Serial { get; set; }

        /// <summary>
        /// An existing slot is overwritten in place; the cast requires a key id to be used with one
        /// T only, otherwise it throws InvalidCastException.
        /// </summary>
        public void SetValue<T>(PacketInfoKey<T> key, T value)
        {
            if (_containers.TryGetValue(key.Key, out var container))
            {
                var realContainer = (ValueContainer<T>)container;
                realContainer.Value = value;
                realContainer.HasValue = true;
            }
            else
            {
                _containers.Add(key.Key, new ValueContainer<T>(key, value));
            }
        }

        /// <summary>
        /// Keys never set are ignored.
        /// </summary>
        public void ResetValue<T>(PacketInfoKey<T> key)
        {
            if (_containers.TryGetValue(key.Key, out var container))
            {
                container.Reset();
            }
        }

        /// <summary>
        /// A slot that exists but was reset reports false with the default value, the same as a
        /// missing key.
        /// </summary>
        public bool TryGetValue<T>(PacketInfoKey<T> key, out T value)
        {
            if (!_containers.TryGetValue(key.Key, out var container) || !container.HasValue)
            {
                value = default;
                return false;
            }

            value = ((ValueContainer<T>)container).Value;
            return true;
        }

        /// <summary>
        /// With resetTarget the target is cleared first and ends up with exactly the source's set
        /// values; with false, target values the source lacks survive.
        /// </summary>
        public void CopyTo(PacketInfoContainer container, bool resetTarget = true)
        {
            Verify.Argument.IsNotNull(container, nameof(container));

            if (resetTarget)
                container.Reset();

            container.Stream = Stream;
            container.Serial = Serial;

            foreach (var item in _containers.Values)
            {
                if (item.HasValue)
                    item.CopyTo(container);
            }
        }

        /// <summary>
        /// Serial -1 marks cleared info; slots stay in the dictionary with HasValue false.
        /// </summary>
        public void Reset()
        {
            Stream = null;
            Serial = -1;

            foreach (var item in _containers.Values)
                item.Reset();
        }

        /// <summary>
        /// Keyed by the untyped key so values of different types share one dictionary.
        /// </summary>
        private readonly Dictionary<PacketInfoKey, ValueContainer> _containers = new Dictionary<PacketInfoKey, ValueContainer>(PacketInfoKey.EqualityComparer);

        /// <summary>
        /// The untyped base lets one dictionary hold slots of every value type and reset or copy
        /// them without knowing T.
        /// </summary>
        private abstract class ValueContainer
        {
            public bool HasValue { get; set; }

            public abstract void Reset();

            public abstract void CopyTo(PacketInfoContainer container);
        }

        private sealed class ValueContainer<T> : ValueContainer
        {
            public ValueContainer(PacketInfoKey<T> key, T value)
            {
                Key = key;
                Value = value;
                HasValue = true;
            }

            public PacketInfoKey<T> Key { get; }

            public T Value { get; set; }

            public override void Reset()
            {
                Value = default;
                HasValue = false;
            }

            /// <summary>
            /// Goes through the target's SetValue so the target creates or reuses its own slot.
            /// </summary>
            public override void CopyTo(PacketInfoContainer container)
            {
                container.SetValue(Key, Value);
            }
        }
    }
}
