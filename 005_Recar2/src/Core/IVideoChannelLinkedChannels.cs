/*
 * Collection of the video channels linked to a channel, enumerable and editable through Add,
 * Remove and Clear.
 */
using System.Collections.Generic;

namespace Recar2.Core
{
    public interface IVideoChannelLinkedChannels : IReadOnlyCollection<IVideoChannel>
    {
        void Add(IVideoChannel videoChannel);

        bool Remove(IVideoChannel videoChannel);

        bool Contains(IVideoChannel videoChannel);

        void Clear();
    }
}
