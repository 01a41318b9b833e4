/*
 * Immutable event data carrying only the index of the frame an event concerns.
 */
using System;

namespace Dalledor.Imaging
{
    public sealed class FrameEventArgs : EventArgs
    {
        #region .ctor

        public FrameEventArgs(int frameIndex)
        {
            FrameIndex = frameIndex;
        }

        #endregion

        #region Properties

        public int FrameIndex { get; }

        #endregion
    }
}
