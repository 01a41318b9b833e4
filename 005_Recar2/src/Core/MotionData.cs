/*
 * Groups a frame's information with the start and end times of a motion; the frame object itself
 * is never replaced.
 */
using System;

using Dalledor;
using Dalledor.Diagnostics;
using Dalledor.Framework;
using Dalledor.Imaging;
using Dalledor.Video;

using Recar2.Algorithms;

namespace Recar2.Core
{
    internal class MotionData
    {                
        public readonly FrameInfo Frame = new FrameInfo();

        public DateTime MotionStart;

        public DateTime MotionEnd;
    }
}
