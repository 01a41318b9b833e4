/*
 * Describes a stored video channel, identified by a long id and tied to a server by id and by
 * object.
 */
using System;

namespace CarControl.DataStorage
{
    public interface IVideoChannelRecord : IIdentifiable<long>
    {
        int OrderId { get; }

        string Name { get; }

        /// <summary>
        /// Each of the three movement cases has its own ChannelDirection value: undefined,
        /// up-to-bottom and bottom-to-up.
        /// </summary>
        ChannelDirection UndefinedState { get; }

        ChannelDirection UpToBottomState { get; }

        ChannelDirection BottomToUpState { get; }

        DateTime TimeStamp { get; }

        long ServerId { get; }

        IServer Server { get; }
    }
}
