/*
 * Event data carrying a single frame index, fixed at construction.
 */
using System;

namespace Dalledor.Imaging
{
    public sealed class FrameEventArgs : EventArgs
    {
        public FrameEventArgs(int frameIndex)
        {
            FrameIndex = frameIndex;
        }
      
        public int FrameIndex { get; }
    }
}
