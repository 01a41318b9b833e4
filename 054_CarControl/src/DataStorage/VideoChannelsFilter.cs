/*
 * Optional criteria for selecting video channels: id, server, name, order number, a
 * distinct-by-order flag, a direction for each of three states, and a date-time range. All of them
 * are null unless passed to the constructor.
 */
using System;
using Dalledor;

namespace CarControl.DataStorage
{
    public sealed class VideoChannelsFilter : IFilter
    {
        public long? Id { get; }
        public long? ServerId { get; }
        public string Name { get; }
        public int? OrderId { get; }
        public bool? DistinctByOrder { get; }
        public ChannelDirection? UndefinedState { get; }
        public ChannelDirection? UpToBottomState { get; }
        public ChannelDirection? BottomToUpState { get; }
        /// <summary>
        /// A nullable range value, so a filter built without one has DateTimeRange.HasValue false.
        /// </summary>
        public Range<DateTime>? DateTimeRange { get; }

        /// <summary>
        /// The distictByOrder parameter feeds DistinctByOrder; all arguments are stored unchanged.
        /// </summary>
        public VideoChannelsFilter(long? id = null, long? serverId = null, string name = null, int? orderId = null, bool? distictByOrder = null,
            ChannelDirection? undefinedState = null, ChannelDirection? upToBottomState = null, ChannelDirection? bottomToUpState = null, Range<DateTime>? dateTimeRange = null)
        {
            Id = id;
            ServerId = serverId;
            Name = name;
            OrderId = orderId;
            DistinctByOrder = distictByOrder;
            UndefinedState = undefinedState;
            UpToBottomState = upToBottomState;
            BottomToUpState = bottomToUpState;
            DateTimeRange = dateTimeRange;
        }
    }
}
