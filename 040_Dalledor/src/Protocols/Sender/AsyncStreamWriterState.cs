using System;
using System.IO;
using System.Threading;

namespace Dalledor.Protocols.Sender
{
  /// <summary>
  /// Represents state of asynchronous writing to the specified stream.
  /// </summary>
  public class AsyncStreamWriterState : IDisposable
  {
    private readonly byte[] _buffer;
    private int _isSending;

    /// <summary>
    /// Occurs when sending to the stream failed probably because the stream was closed.
    /// </summary>
    public event EventHandler Disconnected;
    /// <summary>
    /// Called at the time of rising the Disconnected event. Rises a new event.
    /// </summary> 
    /// <param name="e">An EventArgs object providing Disconnected event data.</param>
    private void OnDisconnected(EventArgs e)
    {
      Disconnected?.Invoke(this, e);
    }

    private readonly AutoResetEvent _evtReady;

    /// <summary>
    /// Initializes a new instance of the <see cref="AsyncStreamWriterState"/> class, using the specified stream and a buffer size.
    /// </summary>
    /// <param name="stream">The stream.</param>
    /// <param name="bufferSize">The size of the buffer.</param>
    public AsyncStreamWriterState(Stream stream, int bufferSize)
    {
      Verify.Argument.IsNotNull(stream, nameof(stream));
      Verify.Argument.IsPositive(bufferSize, nameof(bufferSize));

      Stream = stream;
      _buffer = new byte[bufferSize];
      _evtReady = new AutoResetEvent(true);
    }

    /// <summary>
    /// Gets the stream to of which this instance repsesents an sending state.
    /// </summary>
    public Stream Stream { get; }
    private IDataSender DataSender { get; set; }

    /// <summary>
    /// Blocks the current thread until the sender state is ready to send a new package.
    /// </summary>
    /// <returns>True, if the state is ready to send, false if the object was already disposed.</returns>
    public bool WaitReady()
    {
      try
      {
        _evtReady.WaitOne();
        return true;
      }
      catch (ObjectDisposedException)
      {
        return false;
      }
    }
    /// <summary>
    /// Sends asynchronously specified data to the stream.
    /// </summary>
    /// <param name="dataSender">The data to send.</param>
    public void Send(IDataSender dataSender)
    {
      Verify.Argument.IsNotNull(dataSender, nameof(dataSender));

      DataSender = dataSender;

      try
      {
        SendNext();
      }
      catch
      {
        DataSender.Reset();
        DataSender = null;

        Thread.VolatileWrite(ref _isSending, 0);
        NotifyDisconnected();
      }
    }

    private void NotifyDisconnected()
    {
      DataSender?.Reset();
      OnDisconnected(EventArgs.Empty);
    }
    private void NotifySendCompleted()
    {
      try
      {
        _evtReady.Set();
      }
      catch (ObjectDisposedException)
      {
      }

      Thread.VolatileWrite(ref _isSending, 0);
    }
    private void SendNext()
    {
      var buffer = new ArraySegment<byte>(_buffer);
      var result = DataSender.FillBuffer(ref buffer);

      if (result == FillBufferResult.Completed)
      {
        DataSender.Reset();
        DataSender = null;
      }

      var count = buffer.Count == 0 ? _buffer.Length : buffer.Offset;

      if (count == 0)
      {
        if (DataSender != null)
        {
          DataSender.Reset();
          DataSender = null;
        }

        NotifySendCompleted();
        return;
      }

      try
      {
        Stream.BeginWrite(_buffer, 0, count, OnStreamWrite, this);
      }
      catch
      {
        NotifyDisconnected();
      }
    }
    private static void OnStreamWrite(IAsyncResult ar)
    {
      var state = (AsyncStreamWriterState)ar.AsyncState;

      try
      {
        state.Stream.EndWrite(ar);
      }
      catch
      {
        state.NotifyDisconnected();
        return;
      }

      if (state.DataSender == null)
      {
        state.NotifySendCompleted();
        return;
      }

      state.SendNext();
    }

    #region IDisposable Members

    /// <summary>
    /// Performs application-defined tasks associated with freeing, releasing, or resetting unmanaged resources.
    /// </summary>
    public void Dispose()
    {
      _evtReady.Set();
      _evtReady.Dispose();
    }

    #endregion
  }
}
