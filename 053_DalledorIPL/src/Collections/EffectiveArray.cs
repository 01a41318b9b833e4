/*
 * Wraps a backing array together with a logical Count that can be smaller than the array, so one
 * buffer can be reused across calls without reallocating. Callers read and write slots by
 * reference through the indexer. Reallocate changes Count and grows the array only when needed.
 * Enumeration yields the first Count slots of the array captured when enumeration starts.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Dalledor.Framework;

namespace Dalledor.IPL.Collections
{
    public sealed class EffectiveArray<T> : IEnumerable<T>
    {
        public static readonly EffectiveArray<T> Empty = new EffectiveArray<T>(0);

        public T[] Data { [MethodImpl(MethodImplOptions.AggressiveInlining)] get; [MethodImpl(MethodImplOptions.AggressiveInlining)] private set; }

        public int Count { [MethodImpl(MethodImplOptions.AggressiveInlining)] get; [MethodImpl(MethodImplOptions.AggressiveInlining)] private set; }

        /// <summary>
        /// Bounds are checked only against Data.Length, so slots past Count but inside the array
        /// are still reachable.
        /// </summary>
        public ref T this[int index] => ref Data[index];

        public EffectiveArray(int count = 0)
        {
            Data = new T[count];
            Count = count;
        }

        internal EffectiveArray(T[] data, int count)
        {
            Data = data;
            Count = count;
        }

        /// <summary>
        /// Growing replaces the array and drops its old contents. A smaller or equal count keeps
        /// the array and its contents and only sets Count, e.g. a 100-slot array given
        /// Reallocate(40) stays 100 slots with Count 40.
        /// </summary>
        public void Reallocate(int count)
        {
            if (count > Data.Length)
            {
                Data = new T[count];
            }

            Count = count;
        }

        public IEnumerator<T> GetEnumerator() => new Enumerator<T>(Data, Count);

        public override string ToString() => $"Count = {Count} ({Data.Length})";
        
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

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
