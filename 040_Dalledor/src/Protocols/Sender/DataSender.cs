using System;

namespace Dalledor.Protocols.Sender
{
  /// <summary>
  /// Serializes and sends data of specified type.
  /// </summary>
  /// <typeparam name="T">The type of the data.</typeparam>
  public class DataSender<T> : DataSenderBase, IDataSender<T>
  {
    private readonly bool _isFixedSize;

    private SenderBuffer Buffer { get; }
    /// <summary>
    /// Gets the serializer for the data this instance is to send.
    /// </summary>
    protected IDataSerializer<T> Serializer { get; }

    /// <summary>
    /// Initializes a new instance of the <see cref="DataSender{T}"/> class, using the specified shared buffer provider and serializer.
    /// </summary>
    /// <param name="sharedBufferProvider">The shared buffer manager.</param>
    /// <param name="dataSerializer">The serialzier.</param>
    public DataSender(SharedBufferProvider sharedBufferProvider, IDataSerializer<T> dataSerializer)
    {
      Verify.Argument.IsNotNull(sharedBufferProvider, nameof(sharedBufferProvider));
      Verify.Argument.IsNotNull(dataSerializer, nameof(dataSerializer));

      Buffer = new SenderBuffer(sharedBufferProvider);

      Serializer = dataSerializer;

      var fixedSize = dataSerializer.FixedSize;

      if (fixedSize != null)
      {
        SetSize(fixedSize.Value);
        _isFixedSize = true;
      }
    }

    /// <summary>
    /// Gets the data to send.
    /// </summary>
    public T Data { get; private set; }
    /// <summary>
    /// Gets a value indicating whether the <see cref="Data"/> has been set.
    /// </summary>
    public bool HasData { get; private set; }

    /// <summary>
    /// Sets the specified data to send and completely computes its length.
    /// </summary>
    /// <param name="data">The data to send.</param>
    /// <exception cref="InvalidOperationException">
    /// Currently this number is either being sent or already sent. Use the <see cref="DataSenderBase.Reset"/> method.
    /// </exception>
    public void SetData(T data)
    {
      Verify.State.IsTrue(State == DataSenderState.NotStarted, "Must reset first.");

      Data = data;

      if (!_isFixedSize)
      {
        SetSize(Serializer.Measure(data));
      }

      HasData = true;
    }

    /// <summary>
    /// Fills a buffer with the data to send and returns the result of the operation.
    /// </summary>
    /// <param name="buffer">The buffer to fill.</param>
    /// <returns>The result of the operation.</returns>
    protected override FillBufferResult FillBufferCore(ref ArraySegment<byte> buffer)
    {
      switch (State)
      {
        case DataSenderState.NotStarted:
          // We are able to use the provided buffer.
          if (buffer.Count >= Size)
          {
            var target = Utility.Slice(ref buffer, Size);
            Serializer.Serialize(Data, target);

            return FillBufferResult.Completed;
          }

          // Use the internal buffer.
          Buffer.Initialize(Size);
          Serializer.Serialize(Data, Buffer.ArraySegment);
          Buffer.Fill(ref buffer);

          return FillBufferResult.MoreSpaceRequired;

        case DataSenderState.PartiallyCompleted:
          Buffer.Fill(ref buffer);

          if (Buffer.IsSent)
          {
            Buffer.Reset();
            return FillBufferResult.Completed;
          }

          return FillBufferResult.MoreSpaceRequired;

        default:
          throw new InvalidOperationException();
      }
    }
    /// <summary>
    /// Resets this data sender to <see cref="DataSenderState.NotStarted"/> state and makes it ready to send the next data.
    /// </summary>
    protected override void ResetCore()
    {
      Buffer.Reset();
      Data = default(T);
      HasData = false;

      if (!_isFixedSize)
      {
        SetSize(0);
      }
    }
  }

  /// <summary>
  /// Creates data senders for the types which have a default serializer.
  /// </summary>
  public static class DataSender
  {
    /// <summary>
    /// Creates a data sender of specified type, using its default serializer.
    /// </summary>
    /// <typeparam name="T">The type of the data.</typeparam>
    /// <param name="sharedBufferProvider">The shared buffer provider.</param>
    /// <returns>The created data sender.</returns>
    public static IDataSender<T> CreateDefault<T>(SharedBufferProvider sharedBufferProvider)
    {
      Verify.Argument.IsNotNull(sharedBufferProvider, nameof(sharedBufferProvider));

      var serializer = DataSerializer.GetDefault<T>();
      return new DataSender<T>(sharedBufferProvider, serializer);
    }
    /// <summary>
    /// Creates a data sender of specified type, using its default serializer, which sends the length of the data firstly.
    /// </summary>
    /// <typeparam name="T">The type of the data.</typeparam>
    /// <param name="sharedBufferProvider">The shared buffer provider.</param>
    /// <returns>The created data sender.</returns>
    public static IDataSender<T> CreateDefaultLengthPrefixed<T>(SharedBufferProvider sharedBufferProvider)
    {
      Verify.Argument.IsNotNull(sharedBufferProvider, nameof(sharedBufferProvider));

      var dataSender = CreateDefault<T>(sharedBufferProvider);
      return new LengthPrefixedDataSender<T>(sharedBufferProvider, dataSender);
    }
  }
}
