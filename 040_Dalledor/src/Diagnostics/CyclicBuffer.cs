/*
 * Holds a fixed number of class references in an array used as a ring, guarded by one lock. _first
 * indexes the oldest item and _last indexes the next slot to write. When the ring is full, Enqueue
 * overwrites the oldest item and hands it back. Dequeue removes the oldest item. DequeueAll copies
 * every item out in arrival order and then resets the ring.
 */
using System;
using Dalledor.Framework;

namespace Dalledor.Diagnostics;

/// <summary>
/// Кольцевая очередь - <see cref="CyclicBuffer{T}"/>.
/// </summary>
/// <typeparam name="T">Тип элементов очереди.</typeparam>
internal sealed class CyclicBuffer<T>
	where T : class
{
	public CyclicBuffer(int maxSize)
	{
		_buffer = new T[maxSize];
	}

	public int MaxSize => _buffer.Length;

	public int Count { get; private set; }

	/// <summary>
	/// Добавляет новый элемент в очередь.
	/// </summary>
	[CanBeNull]
	public T Enqueue(T item)
	{
		T result;

		lock (_sync)
		{
			// When the ring is full, _last equals _first, so this slot holds the oldest item. For
			// example, with MaxSize 3 and A, B, C queued, enqueuing D returns A and moves _first
			// to 1.
			result = _buffer[_last];
			_buffer[_last] = item;
			Increment(ref _last);

			if (Count < MaxSize)
			{
				Count++;
				// While the ring is not full, the slot just written was empty, so nothing was
				// displaced.
				result = null;
			}
			else
			{
				Increment(ref _first);
			}
		}

		return result;
	}

	/// <summary>
	/// Возвращает очередной элемент из очереди.
	/// </summary>
	[CanBeNull]
	public T Dequeue()
	{
		T result;

		lock (_sync)
		{
			if (Count == 0)
			{
				result = null;
			}
			else
			{
				Count--;

				var item = _buffer[_first];
				// Clearing the slot drops the buffer's reference, so the dequeued item is not kept
				// alive.
				_buffer[_first] = default!;
				Increment(ref _first);

				result = item;
			}
		}

		return result;
	}

	/// <summary>
	/// Возвращает все элементы из очереди.
	/// </summary>
	[NotNull]
	public T[] DequeueAll()
	{
		lock (_sync)
		{
			if (Count == 0)
			{
				return Preallocated<T>.EmptyArray;
			}

			var result = new T[Count];

			// Items are contiguous only when _first < _last. A full ring has _first == _last and
			// takes the wrapped branch, which copies all MaxSize items. For example, with MaxSize
			// 4, _first 2, _last 1 and Count 3, slots 2 and 3 are copied, then slot 0.
			if (_first < _last)
			{
				Array.Copy(_buffer, _first, result, 0, Count);
			}
			else
			{
				Array.Copy(_buffer, _first, result, 0, MaxSize - _first);
				Array.Copy(_buffer, 0, result, MaxSize - _first, _last);
			}

			// Clear takes _sync again, which is allowed because C# lock is reentrant on the same
			// thread.
			Clear();
			return result;
		}
	}

	/// <summary>
	/// Сбрасывает очередь.
	/// </summary>
	public void Clear()
	{
		lock (_sync)
		{
			_first = 0;
			_last = 0;
			Count = 0;

			Array.Clear(_buffer, 0, _buffer.Length);
		}
	}

	private void Increment(ref int pos)
	{
		pos++;
		if (pos == MaxSize)
		{
			pos = 0;
		}
	}

	#region [.fields.]
	private readonly object _sync = new object();
	private readonly T[] _buffer;

	private int _first;
	private int _last;
	#endregion
}
