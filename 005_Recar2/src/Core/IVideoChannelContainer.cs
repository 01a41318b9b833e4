/*
 * Exposes the list of concrete VideoChannel objects a container holds.
 */
using System.Collections.Generic;

namespace Recar2.Core
{
    internal interface IVideoChannelContainer
    {
        IReadOnlyList<VideoChannel> VideoChannels { get; }
    }
}
