using System;
using Dalledor.Primitives;

namespace Recar2.SpeedMeasure
{
    /// <summary>
    /// Where the plate was on one frame (in frame pixels) and when the frame was taken.
    /// </summary>
    public sealed class FrameDataLocation
    {
        public FrameDataLocation(Rectangle location, DateTime timeStamp)
        {
            Location = location;
            TimeStamp = timeStamp;
        }

        public Rectangle Location { get; }

        public DateTime TimeStamp { get; }
    }
}
