using System;
using System.Collections.Concurrent;
using System.Collections.Generic;

using Dalledor;
using Dalledor.Imaging;
using Dalledor.Verify;

namespace Recar2.Algorithms.UI;

/// <summary>
/// Буфер для хранения видео-информации.
/// </summary>
internal sealed class VideoBuffer : IEnumerable<IImageMatrix>
{
    #region Поля и свойства

    private int _capacity;
    private readonly ConcurrentQueue<IImageMatrix> _queue = new();

    public int Capacity
    {
        get => _capacity;
        set
        {
            Argument.IsPositive(value, nameof(value));

            if (_capacity != value)
            {
                _capacity = value;
                // Lowering the capacity drops the oldest frames at once; raising it keeps every
                // frame.
                while (_queue.Count > value && _queue.TryDequeue(out _))
                {
                    // NOP
                }
            }
        }
    }
    public int Count => _queue.Count;

    #endregion
    #region Конструктор

    public VideoBuffer(int capacity)
    {
        Argument.IsPositive(capacity, nameof(capacity));
        Capacity = capacity;
    }
    #endregion
    #region Закрытые методы

    private void MakeRoom()
    {
        // Dropped frames are not reused for the new copy, since an enumerator may still hold them.
        while (_queue.Count >= Capacity && _queue.TryDequeue(out _))
        {
            // NOP
        }
    }
    #endregion

    #region Открытые методы

    public void Add(IImageMatrix matrix)
    {
        Argument.IsNotNull(matrix, nameof(matrix));
        MakeRoom();

        // The buffer never stores the caller's matrix, only a clone of it.
        IImageMatrix toAdd = (IImageMatrix) matrix.Clone();
        _queue.Enqueue(toAdd);
    }

    public IEnumerator<IImageMatrix> GetEnumerator() => _queue.GetEnumerator();

    System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => GetEnumerator();

    public void Clear()
    {
        while (!_queue.IsEmpty)
        {
            _queue.TryDequeue(out _);
        }
    }

    #endregion
}
