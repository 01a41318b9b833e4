using System;
using System.Collections;
using System.Collections.Generic;

namespace Dalledor.Framework
{
	/// <summary>
	/// A buffer of fixed capacity that keeps the latest items: once full, each added item replaces
	/// the oldest one. Enumerates from the oldest item to the newest.
	/// </summary>
	public sealed class RingBuffer<T> : IEnumerable<T>
	{
		private readonly T[] _items;
		private int _first;

		public RingBuffer(int capacity)
		{
			Verify.Argument.IsPositive(capacity, nameof(capacity));

			_items = new T[capacity];
		}

		public int Capacity => _items.Length;

		public int Count { get; private set; }

		public void Add(T item)
		{
			if (Count < _items.Length)
			{
				_items[(_first + Count) % _items.Length] = item;
				Count++;
			}
			else
			{
				_items[_first] = item;
				_first = (_first + 1) % _items.Length;
			}
		}

		public void Clear()
		{
			Array.Clear(_items, 0, _items.Length);
			_first = 0;
			Count = 0;
		}

		public IEnumerator<T> GetEnumerator()
		{
			for (int i = 0; i < Count; i++)
				yield return _items[(_first + i) % _items.Length];
		}

		IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
	}
}
