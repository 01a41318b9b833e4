using System;

namespace Dalledor.Protocols.Sender
{
  /// <summary>
  /// Represents a serializer and a sender of an object of specified type.
  /// </summary>
  /// <typeparam name="T">The type of the object to send.</typeparam>
  public interface IDataSender<in T> : IDataSender
  {
    /// <summary>
    /// Sets the specified data to send, completely computes its length and serializes the first package of data.
    /// </summary>
    /// <param name="data">The data to send.</param>
    /// <exception cref="InvalidOperationException">
    /// Currently this number is either being sent or already sent. Use the <see cref="DataSenderBase.Reset"/> method.
    /// </exception>
    void SetData(T data);
  }

  /// <summary>
  /// Represents a serializer and a sender of a non specific data.
  /// </summary>
  public interface IDataSender
  {
    /// <summary>
    /// Occurs when the Size property value changes.
    /// </summary>
    event EventHandler SizeChanged;

    /// <summary>
    /// Gets length of the current data in bytes including the missing, unsent content.
    /// </summary>
    int Size { get; }
    /// <summary>
    /// Gets the current state of this number.
    /// </summary>
    DataSenderState State { get; }

    /// <summary>
    /// Fills a buffer with the data to send and returns the result of the operation.
    /// </summary>
    /// <param name="buffer">The buffer to fill.</param>
    /// <returns>The result of the operation.</returns>
    FillBufferResult FillBuffer(ref ArraySegment<byte> buffer);
    /// <summary>
    /// Resets this data sender to <see cref="DataSenderState.NotStarted"/> state and makes it ready to send the next data.
    /// </summary>
    void Reset();
  }
}
