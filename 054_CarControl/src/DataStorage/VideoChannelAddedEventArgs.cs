using Dalledor;
using System;

namespace CarControl.DataStorage
{
    /// <summary>
    /// Data about the event when a video channel is added to cache.
    /// </summary>
    public sealed class VideoChannelAddedEventArgs : EventArgs
    {
        /// <summary>
        /// Never null, because the constructor rejects null.
        /// </summary>
        public IVideoChannelRecord VideoChannel { get; }

        public VideoChannelAddedEventArgs(IVideoChannelRecord videoChannel)
        {
            // A null channel is rejected at construction, so handlers can use VideoChannel without
            // a check.
            Verify.Argument.IsNotNull(videoChannel, nameof(videoChannel));
            VideoChannel = videoChannel;
        }
    }
}
