namespace Dalledor.Protocols.Sender
{
    /// <summary>
    /// Represents a data sender, which puts given prefix before every data sent.
    /// </summary>
    /// <typeparam name="TPrefix">The type of prefix to put.</typeparam>
    public class PrefixedDataSender<TPrefix> : PrefixedDataSenderBase<TPrefix, IDataSender>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="PrefixedDataSender{T}"/> class with the specified shared buffer provider and sender.
        /// </summary>
        public PrefixedDataSender(SharedBufferProvider sharedBufferProvider, IDataSender dataSender)
            : base(sharedBufferProvider, dataSender)
        { }

        /// <summary>
        /// Initializes a new instance of the <see cref="PrefixedDataSender{T}"/> class with 
        /// the specified shared buffer provider, sender and prefix to put.
        /// </summary>
        public PrefixedDataSender(SharedBufferProvider sharedBufferProvider, IDataSender dataSender, TPrefix prefix)
            : base(sharedBufferProvider, dataSender) => SetPrefixValue(prefix);

        /// <summary>
        /// Sets the value of prefix to put.
        /// Must be reset first.
        /// </summary>
        public void SetPrefix(TPrefix value) => SetPrefixValue(value);
    }

    /// <summary>
    /// Represents a data sender with data to send, which puts given prefix before that data.
    /// </summary>
    /// <typeparam name="TPrefix">The type of prefix to put.</typeparam>
    /// <typeparam name="TData">The type of data to send.</typeparam>
    public class PrefixedDataSender<TPrefix, TData> : PrefixedDataSenderBase<TPrefix, IDataSender<TData>>, IDataSender<TData>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="PrefixedDataSender{TPrefix, TData}"/> class with the specified shared buffer provider and sender.
        /// </summary>
        public PrefixedDataSender(SharedBufferProvider sharedBufferProvider, IDataSender<TData> dataSender)
            : base(sharedBufferProvider, dataSender)
        { }

        /// <summary>
        /// Initializes a new instance of the <see cref="PrefixedDataSender{TPrefix, TData}"/> class with 
        /// the specified shared buffer provider, sender and prefix to put.
        /// </summary>
        public PrefixedDataSender(SharedBufferProvider sharedBufferProvider, IDataSender<TData> dataSender, TPrefix prefix)
            : base(sharedBufferProvider, dataSender) => SetPrefixValue(prefix);

        /// <summary>
        /// Sets the prefix starting from the next sending operation.
        /// Must be reset first.
        /// </summary>
        public void SetPrefix(TPrefix prefix) => SetPrefixValue(prefix);


        /// <summary>
        /// Sets the new data to send. Must be reset first.
        /// </summary>
        public void SetData(TData data) => _dataSender.SetData(data);
    }
}
