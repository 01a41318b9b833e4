namespace Recar2.Algorithms
{
    /// <summary>
    /// Per-frame detection state; start and end mark the edges of a run of consecutive detected
    /// frames.
    /// </summary>
    public struct DetectionResult
    {
        public DetectionResult(bool isPresent, bool isStart = false, bool isEnd = false, long detectionFrameCount = 0)
        {
            IsPresent = isPresent;
            IsStart = isStart;
            IsEnd = isEnd;
            DetectionFrameCount = detectionFrameCount;
        }


        /// <summary>
        /// Indicates whether an intended event is present in the current frame
        /// (for example, the plate is detected).
        /// </summary>
        public bool IsPresent { get; }


        /// <summary>
        /// Indicates the first frame where the event is detected.
        /// </summary>
        public bool IsStart { get; }


        /// <summary>
        /// Indicates the first frame where the event is no longer detected.
        /// </summary>
        public bool IsEnd { get; }


        /// <summary>
        /// Indicates the number of continuous frames that the event was detected.
        /// </summary>
        public long DetectionFrameCount { get; }


        /// <summary>
        /// Used in the middle of a run: present, neither start nor end, frame count zero.
        /// </summary>
        public static DetectionResult Present { get; } = new DetectionResult(true);


        public static DetectionResult Start { get; } = new DetectionResult(true, isStart: true);


        /// <summary>
        /// Not present, because End marks the first frame after the run.
        /// </summary>
        public static DetectionResult End { get; } = new DetectionResult(false, isEnd: true);


        public static DetectionResult NotPresent { get; } = new DetectionResult(false);


        /// <summary>
        /// The frame count is left out of the text.
        /// </summary>
        public override string ToString()
        {
            return $"Has detection: {IsPresent}, start: {IsStart}, end: {IsEnd}";
        }
    }
}
