/*
 * Event payload naming the VideoGridSlot that the event concerns.
 */
using System;

namespace Dalledor.Video.Controls
{
    public class VideoGridSlotEventArgs : EventArgs
    {
        public VideoGridSlotEventArgs(VideoGridSlot slot)
        {
            Slot = slot;
        }

        public VideoGridSlot Slot { get; }
    }
}
