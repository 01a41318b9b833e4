namespace Dalledor.Protocols.Sender
{
    /// <summary>
    /// Represents a data sender which can be turned off.
    /// </summary>
    public class ToggleDataSender : ToggleDataSenderBase<IDataSender>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ToggleDataSender"/> class with the specified breaded data sender.
        /// </summary>
        public ToggleDataSender(IDataSender dataSender) : base(dataSender) { }
    }

    /// <summary>
    /// Represents a data sender which can be turned off and supports passing of data through public method.
    /// </summary>
    public class ToggleDataSender<T> : ToggleDataSenderBase<IDataSender<T>>, IDataSender<T>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ToggleDataSender{T}"/> class with the specified breaded data sender.
        /// </summary>
        public ToggleDataSender(IDataSender<T> dataSender) : base(dataSender) { }

        /// <summary>
        /// This passes data on without a state check, so it can change the wrapped sender during a
        /// send.
        /// </summary>
        public void SetData(T data) => _dataSender.SetData(data);
    }
}
