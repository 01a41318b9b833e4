/*
 * Gives a channel's image streams by VideoStreamType, either through the indexer or through one
 * named property per stream.
 */
using Dalledor.Video;

namespace Recar2.Core
{
    public interface IVideoChannelVideoStreams
    {
        IImageSourceImages this[VideoStreamType type] { get; }

        IImageSourceImages Live { get; }

        IImageSourceImages Transformed { get; }

        IImageSourceImages FpsLimited { get; }

        IImageSourceImages Processing { get; }
    }
}
