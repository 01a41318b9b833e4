using System;

namespace Dalledor.Video.Services
{
    /// <summary>
    /// Counters of one session of recording a stream.
    /// </summary>
    public interface IStreamRecordingSessionStats
    {
        int RecordedFrames { get; }

        int DroppedFrames { get; }

        /// <summary>Gets the time the first frame was recorded; null before it.</summary>
        DateTimeOffset? StartTime { get; }

        long BytesWritten { get; }
    }
}
