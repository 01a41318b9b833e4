namespace CarControl.DataStorage
{
    /// <summary>
    /// Plain values that describe a video channel. Nothing is checked, so Name can be null.
    /// </summary>
    public class VideoChannelRecordData
    {
        public VideoChannelRecordData(int orderId, string name, ChannelDirection undefinedState, ChannelDirection upToBottomState, ChannelDirection bottomToUpState)
        {
            OrderId = orderId;
            Name = name;
            UndefinedState = undefinedState;
            UpToBottomState = upToBottomState;
            BottomToUpState = bottomToUpState;
        }

        /// <summary>
        /// Порядковый индекс видеоканала (определяет последовательность отображения видеоисточников в настройках видеоисточников)
        /// </summary>
        public int OrderId { get; }

        /// <summary>
        /// Отображаемое в настройках (и журнале) наименование видеоисточника
        /// </summary>
        public string Name { get; }

        /// <summary>
        /// Статус видеоисточника в перерыве фиксации ТС
        /// </summary>
        public ChannelDirection UndefinedState { get; }

        /// <summary>
        /// Статус видеоисточника во время детекции ТС во время движения от "Выезда" к "Въезду"
        /// </summary>
        public ChannelDirection UpToBottomState { get; }

        /// <summary>
        /// Статус видеоисточника во время детекции ТС во время движения от "Въезда" к "Выезду"
        /// </summary>
        public ChannelDirection BottomToUpState { get; }
    }
}
