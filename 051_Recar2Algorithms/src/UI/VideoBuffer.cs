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

    private IImageMatrix? MakeRoom()
    {
        IImageMatrix? res = null;
        // The last dequeued frame is returned so Add can reuse it as the buffer for the new copy.
        while (_queue.Count >= Capacity && _queue.TryDequeue(out res))
        {
            // NOP
        }

        return res;
    }

    private static IImageMatrix Copy(IImageMatrix? availableBuffer, IImageMatrix matrix)
    {
        // A removed frame is reused only if its data format matches; otherwise the frame is
        // cloned. The buffer never stores the caller's matrix.
        if (availableBuffer is not null && availableBuffer.DataFormat == matrix.DataFormat)
        {
            matrix.CopyTo(availableBuffer);
            return availableBuffer;
        }

        return (IImageMatrix) matrix.Clone();
    }
    #endregion

    #region Открытые методы

    public void Add(IImageMatrix matrix)
    {
        Argument.IsNotNull(matrix, nameof(matrix));
        IImageMatrix? removed = MakeRoom();

        IImageMatrix toAdd = Copy(removed, matrix);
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
