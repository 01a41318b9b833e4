using System;
using System.IO;
using System.Threading;
using Dalledor.Protocols.Receiver;
using Dalledor.Protocols.Sender;

namespace Dalledor.Protocols
{
  /// <summary>
  /// Represents a client which asynchronously receives and sends data over a stream.
  /// </summary>
  public class StreamAsyncClient : IConnection, IDisposable
  {
    private readonly AsyncStreamReaderState _readerState;
    private readonly AsyncStreamWriterState _writerState;
    private int _isDisposed;

    /// <summary>
    /// Occurs when this client is disposed.
    /// </summary>
    public event EventHandler Disposed;
    private void OnDisposed(EventArgs e)
    {
      Disposed?.Invoke(this, e);
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="StreamAsyncClient"/> class, using the specified stream and protocol.
    /// </summary>
    /// <param name="stream">The stream to read from and write to.</param>
    /// <param name="protocol">The protocol used for sending and receiving messages.</param>
    /// <param name="receiverBufferSize">The size of the receiving buffer.</param>
    /// <param name="senderBufferSize">The size of the sending buffer.</param>
    public StreamAsyncClient(Stream stream, IProtocol protocol, int receiverBufferSize = 8192, int senderBufferSize = 8192)
    {
      Verify.Argument.IsNotNull(stream, nameof(stream));
      Verify.Argument.IsNotNull(protocol, nameof(protocol));
      Verify.Argument.IsPositive(receiverBufferSize, nameof(receiverBufferSize));
      Verify.Argument.IsPositive(senderBufferSize, nameof(senderBufferSize));

      Stream = stream;
      ClientContext = protocol.CreateClientContext(this);

      try
      {
        DataSendersRepository = ClientContext.DataSendersRepository;

        _readerState = new AsyncStreamReaderState(stream, ClientContext.DataReceiver, receiverBufferSize);
        _writerState = new AsyncStreamWriterState(stream, senderBufferSize);

        _readerState.Disconnected += OnDisconnected;
        _writerState.Disconnected += OnDisconnected;
      }
      catch
      {
        ClientContext.Dispose();
        throw;
      }
    }

    /// <summary>
    /// Starts the client context and reading from the stream.
    /// </summary>
    public void Start()
    {
      ClientContext.Start();
      _readerState.Start();
    }

    private Stream Stream { get; }
    private IClientContext ClientContext { get; }
    private IDataSendersRepository DataSendersRepository { get; }

    private void OnDisconnected(object sender, EventArgs e)
    {
      Dispose();
    }

    /// <summary>
    /// Performs application-defined tasks associated with freeing, releasing, or resetting unmanaged resources.
    /// </summary>
    public void Dispose()
    {
      if (Interlocked.Exchange(ref _isDisposed, 1) == 0)
      {
        _readerState.Disconnected -= OnDisconnected;
        _writerState.Disconnected -= OnDisconnected;

        Stream.Dispose();
        ClientContext.Dispose();
        _writerState.Dispose();

        OnDisposed(EventArgs.Empty);
      }
    }

    /// <summary>
    /// Sends the specified data, if a data sender for its type is registered.
    /// </summary>
    /// <typeparam name="T">The type of the data.</typeparam>
    /// <param name="data">The data to send.</param>
    public void Send<T>(T data)
    {
      var dataSender = DataSendersRepository.TryFindDataSender<T>();

      if (dataSender != null && _writerState.WaitReady())
      {
        dataSender.SetData(data);
        _writerState.Send(dataSender);
      }
    }
  }
}
