/*
 * Immutable payload for a completed grid layout switch. It holds the previous and new layouts, the
 * slots dropped by the switch and the slots it created, so handlers can detach old controls and
 * wire up new ones.
 */
using System;
using System.Collections.Generic;

namespace Dalledor.Video.Controls
{
    public class VideoGridLayoutChangedEventArgs : EventArgs
    {
        public VideoGridLayoutChangedEventArgs(IVideoGridLayout oldLayout, IVideoGridLayout newLayout, IReadOnlyList<VideoGridSlot> removedSlots, IReadOnlyList<VideoGridSlot> addedSlots)
        {
            OldLayout = oldLayout;
            NewLayout = newLayout;
            RemovedSlots = removedSlots;
            AddedSlots = addedSlots;
        }

        public IVideoGridLayout OldLayout { get; }

        public IVideoGridLayout NewLayout { get; }

        public IReadOnlyList<VideoGridSlot> RemovedSlots { get; }

        public IReadOnlyList<VideoGridSlot> AddedSlots { get; }
    }
}
