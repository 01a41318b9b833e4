using System;

namespace Dalledor.Protocols.Sender
{
  /// <summary>
  /// Serializes and sends an array of bytes.
  /// </summary>
  public class ByteArrayDataSender : DataSenderBase, IDataSender<byte[]>
  {
    private readonly IDataSender<int> _length;
    private ArraySegment<byte> _unsent;
    private bool _lengthSent;

    /// <summary>
    /// Initializes a new instance of the <see cref="ByteArrayDataSender"/> class, using the specified shared buffer provider.
    /// </summary>
    /// <param name="sharedBufferProvider">The shared buffer manager.</param>
    public ByteArrayDataSender(SharedBufferProvider sharedBufferProvider)
    {
      Verify.Argument.IsNotNull(sharedBufferProvider, nameof(sharedBufferProvider));

      _length = DataSender.CreateDefault<int>(sharedBufferProvider);
    }

    /// <summary>
    /// Fills a buffer with the data to send and returns the result of the operation.
    /// </summary>
    /// <param name="buffer">The buffer to fill.</param>
    /// <returns>The result of the operation.</returns>
    protected override FillBufferResult FillBufferCore(ref ArraySegment<byte> buffer)
    {
      while (buffer.Count > 0)
      {
        if (!_lengthSent)
        {
          switch (_length.FillBuffer(ref buffer))
          {
            case FillBufferResult.Completed:
              _lengthSent = true;

              if (_unsent.Count == 0)
              {
                return FillBufferResult.Completed;
              }

              break;

            case FillBufferResult.MoreSpaceRequired:
              return FillBufferResult.MoreSpaceRequired;

            default:
              throw new InvalidOperationException();
          }

          continue;
        }

        Utility.Copy(ref _unsent, ref buffer);

        if (_unsent.Count == 0)
        {
          return FillBufferResult.Completed;
        }

        return FillBufferResult.MoreSpaceRequired;
      }

      return FillBufferResult.MoreSpaceRequired;
    }
    /// <summary>
    /// Resets this data sender to <see cref="DataSenderState.NotStarted"/> state and makes it ready to send the next data.
    /// </summary>
    protected override void ResetCore()
    {
      _length.Reset();
      _lengthSent = false;
      _unsent = default(ArraySegment<byte>);
    }

    /// <summary>
    /// Sets the specified data to send and completely computes its length.
    /// </summary>
    /// <param name="data">The data to send.</param>
    /// <exception cref="InvalidOperationException">
    /// Currently this number is either being sent or already sent. Use the <see cref="DataSenderBase.Reset"/> method.
    /// </exception>
    public void SetData(byte[] data)
    {
      Verify.State.IsTrue(State == DataSenderState.NotStarted, "Must reset first.");

      if (data == null)
      {
        _length.SetData(0);
        _unsent = default(ArraySegment<byte>);
        SetSize(_length.Size);
      }
      else
      {
        _length.SetData(data.Length);
        _unsent = new ArraySegment<byte>(data);
        SetSize(_length.Size + data.Length);
      }
    }
  }
}
