using System;
using System.Collections.Generic;

namespace Dalledor.Protocols.Sender
{
  /// <summary>
  /// Serializes and sends an array of elements of common type.
  /// </summary>
  /// <typeparam name="T">The type of the data.</typeparam>
  public class ArrayDataSender<T> : DataSenderBase, IDataSender<IReadOnlyList<T>>
  {
    private readonly IDataSender<int> _lengthSender;
    private readonly IDataSender<T> _elementSender;

    private IReadOnlyList<T> _data;

    private int _index;
    private bool _lengthSent, _dataSet;

    /// <summary>
    /// Initializes a new instance of the <see cref="ArrayDataSender{T}"/> class.
    /// </summary>
    /// <param name="sharedBufferProvider">The shared buffer manager.</param>
    public ArrayDataSender(SharedBufferProvider sharedBufferProvider)
    {
      Verify.Argument.IsNotNull(sharedBufferProvider, nameof(sharedBufferProvider));

      _lengthSender = DataSender.CreateDefault<int>(sharedBufferProvider);
      _elementSender = DataSender.CreateDefault<T>(sharedBufferProvider);
    }
    /// <summary>
    /// Initializes a new instance of the <see cref="ArrayDataSender{T}"/> class, using the specified data sender for array elements.
    /// </summary>
    /// <param name="sharedBufferProvider">The shared buffer manager.</param>
    /// <param name="elementSender">The array element's data sender.</param>
    public ArrayDataSender(SharedBufferProvider sharedBufferProvider, IDataSender<T> elementSender)
    {
      Verify.Argument.IsNotNull(sharedBufferProvider, nameof(sharedBufferProvider));
      Verify.Argument.IsNotNull(elementSender, nameof(elementSender));

      _lengthSender = DataSender.CreateDefault<int>(sharedBufferProvider);
      _elementSender = elementSender;
    }
    /// <summary>
    /// Initializes a new instance of the <see cref="ArrayDataSender{T}"/> class, using the specified data serializer for array elements.
    /// </summary>
    /// <param name="sharedBufferProvider">The shared buffer manager.</param>
    /// <param name="dataSerializer">The array element's data serializer.</param>
    public ArrayDataSender(SharedBufferProvider sharedBufferProvider, IDataSerializer<T> dataSerializer)
    {
      Verify.Argument.IsNotNull(sharedBufferProvider, nameof(sharedBufferProvider));
      Verify.Argument.IsNotNull(dataSerializer, nameof(dataSerializer));

      _lengthSender = DataSender.CreateDefault<int>(sharedBufferProvider);
      _elementSender = new DataSender<T>(sharedBufferProvider, dataSerializer);
    }

    /// <summary>
    /// Fills a buffer with the data to send and returns the result of the operation.
    /// </summary>
    /// <param name="buffer">The buffer to fill.</param>
    /// <returns>The result of the operation.</returns>
    protected override FillBufferResult FillBufferCore(ref ArraySegment<byte> buffer)
    {
      if (!_lengthSent)
      {
        switch (_lengthSender.FillBuffer(ref buffer))
        {
          case FillBufferResult.Completed:
            _lengthSent = true;
            break;

          case FillBufferResult.MoreSpaceRequired:
            return FillBufferResult.MoreSpaceRequired;

          default:
            throw new InvalidOperationException();
        }
      }

      if (_data == null || _data.Count == 0)
      {
        return FillBufferResult.Completed;
      }

      while (buffer.Count > 0)
      {
        if (!_dataSet)
        {
          _elementSender.SetData(_data[_index]);
          _dataSet = true;
        }

        switch (_elementSender.FillBuffer(ref buffer))
        {
          case FillBufferResult.Completed:
            _elementSender.Reset();
            _index++;

            if (_index >= _data.Count)
            {
              return FillBufferResult.Completed;
            }

            _dataSet = false;
            break;

          case FillBufferResult.MoreSpaceRequired:
            return FillBufferResult.MoreSpaceRequired;
        }
      }

      return FillBufferResult.MoreSpaceRequired;
    }
    /// <summary>
    /// Resets this data sender to <see cref="DataSenderState.NotStarted"/> state and makes it ready to send the next data.
    /// </summary>
    protected override void ResetCore()
    {
      _data = null;
      _elementSender.Reset();
      _lengthSender.Reset();

      _lengthSent = false;
      _dataSet = false;
      _index = 0;
    }

    /// <summary>
    /// Sets the specified data to send and completely computes its length.
    /// </summary>
    /// <param name="data">The data to send.</param>
    /// <exception cref="InvalidOperationException">
    /// Currently this number is either being sent or already sent. Use the <see cref="DataSenderBase.Reset"/> method.
    /// </exception>
    public void SetData(IReadOnlyList<T> data)
    {
      Verify.State.IsTrue(State == DataSenderState.NotStarted, "Must reset first.");

      _data = data;
      var size = 0;

      if (data != null)
      {
        var count = data.Count;
        _lengthSender.SetData(count);

        for (var c = 0; c < count; c++)
        {
          _elementSender.SetData(data[c]);
          size += _elementSender.Size;
        }
      }
      else
      {
        _lengthSender.SetData(0);
      }

      size += _lengthSender.Size;
      SetSize(size);
    }
  }
}
