namespace CarControl.DataStorage
{
    public enum VideoChannelEntryField
    {
        Id,
        ServerId,
        Name,
        OrderId,

        UndefinedState,

        UpToBottomState,

        BottomToUpState,

        /// <summary>
        /// Дата и время, указывающие на последнее присоединение/отсоединение видеоканала.
        /// </summary>
        TimeStamp
    }
}
