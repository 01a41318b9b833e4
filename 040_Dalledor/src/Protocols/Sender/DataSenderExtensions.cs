namespace Dalledor.Protocols.Sender
{
  /// <summary>
  /// Provides extensions for IDataSender objects.
  /// </summary>
  public static class DataSenderExtensions
  {
    /// <summary>
    /// Wraps the specified data sender so as every time it tries to send the object it automatically send its size firstly.
    /// </summary>
    /// <param name="dataSender">The serializer and sender of a specified type.</param>
    /// <param name="sharedBufferProvider">The shared buffer provider.</param>
    /// <returns>The wrapping serializer and sender, which also computes the size of the object.</returns>
    public static IDataSender<T> WithLengthPrefix<T>(this IDataSender<T> dataSender, SharedBufferProvider sharedBufferProvider)
    {
      Verify.Argument.IsNotNull(dataSender, nameof(dataSender));
      Verify.Argument.IsNotNull(sharedBufferProvider, nameof(sharedBufferProvider));

      return new LengthPrefixedDataSender<T>(sharedBufferProvider, dataSender);
    }
    /// <summary>
    /// Wraps the specified data sender so as every time it tries to send the object it firstly sends the specified prefix.
    /// </summary>
    /// <typeparam name="T">The type of data to send.</typeparam>
    /// <typeparam name="V">The type of the prefix.</typeparam>
    /// <param name="dataSender">The serializer and sender.</param>
    /// <param name="sharedBufferProvider">The shared buffer provider.</param>
    /// <param name="prefix">The prefix.</param>
    /// <returns>The wrapping serializer and sender.</returns>
    public static IDataSender<T> WithPrefix<T, V>(this IDataSender<T> dataSender, V prefix, SharedBufferProvider sharedBufferProvider)
    {
      Verify.Argument.IsNotNull(dataSender, nameof(dataSender));
      Verify.Argument.IsNotNull(sharedBufferProvider, nameof(sharedBufferProvider));

      return new PrefixedDataSender<V, T>(sharedBufferProvider, dataSender, prefix);
    }
  }
}
