/*
 * Groups the history records of one video channel, treating the first record as current, and
 * builds display text for it.
 */
using System.Collections.Generic;
using System.Linq;
using CarControl.Framework;
using Dalledor;
using Dalledor.Localization;

namespace CarControl.DataStorage
{
    public sealed class VideoChannelHistoryGroup
    {
        private static readonly LocalizationScope LocalizationScope = new LocalizationScope("Automarshal.Framework.VideoChannels");

        public VideoChannelHistoryGroup(int orderId, IReadOnlyList<IVideoChannelRecord> videoChannels)
        {
            Verify.Argument.IsNotNull(videoChannels, nameof(videoChannels));
            Verify.Argument.IsTrue(videoChannels.Count > 0, nameof(videoChannels));

            OrderId = orderId;
            History = videoChannels;
            CurrentVideoChannel = History.First();
        }

        public int OrderId { get; }

        public IReadOnlyList<IVideoChannelRecord> History { get; }

        public IVideoChannelRecord CurrentVideoChannel { get; }

        /// <summary>
        /// Localized label for key VideoChannel with a built-in fallback, followed by the current
        /// channel's OrderId plus one, so OrderId 0 shows as 1. The number comes from the current
        /// record, not from the group's OrderId.
        /// </summary>
        public string GroupName => $"{Locale.Current.GetString(LocalizationScope + "VideoChannel", "Видеоканал")} {CurrentVideoChannel.OrderId + 1}";

        public string DisplayName => CurrentVideoChannel.Name + " (" + GroupName + ")";

        public override string ToString()
        {
            return DisplayName;
        }
    }
}
