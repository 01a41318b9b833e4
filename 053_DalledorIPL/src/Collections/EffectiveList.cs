/*
 * Collects items into an array that doubles as it fills, exposes them by reference, and hands out
 * the filled prefix as an EffectiveArray. Clear resets Count without clearing the slots, so a list
 * can be refilled many times while keeping its largest array.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace Dalledor.IPL.Collections
{
    using Math = System.Math;
    public sealed class EffectiveList<T> : IReadOnlyCollection<T>
    {
        T[] _data;

        public ref T this[int index] => ref _data[index];

        public EffectiveList(int capacity = 0)
        {
            Count = 0;
            _data = new T[capacity];
        }

        public int Count { [MethodImpl(MethodImplOptions.AggressiveInlining)] get; [MethodImpl(MethodImplOptions.AggressiveInlining)] private set; }

        /// <summary>
        /// Keeps the current array unless it has fewer than capacity slots; old values stay in the
        /// slots until they are overwritten.
        /// </summary>
        public void Clear(int capacity = 0)
        {
            if (_data.Length < capacity)
            {
                _data = new T[capacity];
            }
            Count = 0;
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public void Add(T item)
        {
            if (Count >= _data.Length)
            {
                // Capacity grows 0, 10, 20, 40; the minimum of 10 is what lets a zero-length array
                // grow at all, since doubling zero stays zero.
                Resize(Math.Max(10, 2 * _data.Length));
            }

            _data[Count] = item;
            Count++;
        }

        /// <summary>
        /// The result shares this list's array rather than copying it, so later writes through the
        /// indexer, or Adds that fit the current capacity, show up in the returned array's Data.
        /// </summary>
        public EffectiveArray<T> ToArray() => new EffectiveArray<T>(_data, Count);

        public IEnumerator<T> GetEnumerator() => new Enumerator<T>(_data, Count);

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

        public override string ToString() => $"Count = {Count} ({_data.Length})";

        void Resize(int capacity)
        {
            var data = new T[capacity];
            Array.Copy(_data, data, Math.Min(_data.Length, data.Length));
            _data = data;
        }
        private struct Enumerator<TE> : IEnumerator<TE>
        {
            readonly TE[] _data;
            readonly int _count;
            int _current;

            public Enumerator(TE[] data, int count)
            {
                _data = data;
                _count = count;
                _current = -1;
            }

            public void Dispose()
            {
            }

            public bool MoveNext()
            {
                _current++;
                return _current < _count;
            }

            public void Reset() => _current = -1;

            public TE Current => _data[_current];

            Object IEnumerator.Current => Current;
        }
    }
}
