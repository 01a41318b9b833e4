using System;

namespace Dalledor.Protocols.Sender
{
  /// <summary>
  /// Represents a serializer and sender of data of non specific type.
  /// </summary>
  public abstract class DataSenderBase : IDataSender
  {
    private int _size;

    /// <summary>
    /// Occurs when the Size property value changes.
    /// </summary>
    public event EventHandler SizeChanged;
    /// <summary>
    /// Called at the time of rising the SizeChanged event. Rises a new event.
    /// </summary> 
    /// <param name="e">An EventArgs object providing SizeChanged event data.</param>
    protected virtual void OnSizeChanged(EventArgs e)
    {
      SizeChanged?.Invoke(this, e);
    }

    /// <summary>
    /// Gets length of the current data in bytes including the missing, unsent content.
    /// </summary>
    public int Size
    {
      get { return _size; }
      set
      {
        if (_size != value)
        {
          _size = value;
          OnSizeChanged(EventArgs.Empty);
        }
      }
    }
    /// <summary>
    /// Gets the current state of this number.
    /// </summary>
    public DataSenderState State { get; private set; }

    /// <summary>
    /// Sets the size of the current data in bytes including the missing, unsent content.
    /// </summary>
    protected void SetSize(int size)
    {
      Verify.Argument.IsNotNegative(size, nameof(size));

      Size = size;
    }

    /// <summary>
    /// Fills a buffer with the data to send and returns the result of the operation.
    /// </summary>
    /// <param name="buffer">The buffer to fill.</param>
    /// <returns>The result of the operation.</returns>
    public FillBufferResult FillBuffer(ref ArraySegment<byte> buffer)
    {
      Verify.State.IsTrue(State != DataSenderState.Completed, "Already completed.");

      var result = FillBufferCore(ref buffer);

      switch (result)
      {
        case FillBufferResult.Completed:
          State = DataSenderState.Completed;
          break;

        case FillBufferResult.MoreSpaceRequired:
          State = DataSenderState.PartiallyCompleted;
          break;
      }

      return result;
    }

    /// <summary>
    /// Fills a buffer with the data to send and returns the result of the operation.
    /// </summary>
    /// <param name="buffer">The buffer to fill.</param>
    /// <returns>The result of the operation.</returns>
    protected abstract FillBufferResult FillBufferCore(ref ArraySegment<byte> buffer);
    /// <summary>
    /// Resets this data sender to <see cref="DataSenderState.NotStarted"/> state and makes it ready to send the next data.
    /// </summary>
    public void Reset()
    {
      if (State != DataSenderState.NotStarted)
      {
        State = DataSenderState.NotStarted;
        ResetCore();
        State = DataSenderState.NotStarted;
      }
    }
    /// <summary>
    /// Resets this data sender to <see cref="DataSenderState.NotStarted"/> state and makes it ready to send the next data.
    /// </summary>
    protected abstract void ResetCore();
  }
}
