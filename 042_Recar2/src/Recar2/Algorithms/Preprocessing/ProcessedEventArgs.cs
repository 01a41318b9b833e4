/*
 * Event data carrying a detection result and a numeric level, both fixed when the arguments are
 * created.
 */
using System;

namespace Recar2.Algorithms.Preprocessing
{
    public sealed class ProcessedEventArgs : EventArgs
    {
        public ProcessedEventArgs(DetectionResult result, double level)
        {
            Result = result;
            Level = level;
        }


        public DetectionResult Result { get; }


        public double Level { get; }
    }
}
